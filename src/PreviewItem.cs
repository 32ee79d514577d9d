/*
 * Holds the id, name, recording flag and view model of one preview as observable properties, and
 * all four setters raise change notification through the MvvmLight base.
 */
using GalaSoft.MvvmLight;
using SoldeNiaTools.SoldeNiaLive.ViewModels;

public sealed partial class PreviewItem : ObservableObject
{
    int _Id;
    bool _IsRecording;
    string _Name;
    private PreviewVM _PreviewVM;

    public PreviewItem(int id, string name, PreviewVM previewVM)
    {
        this.Id = id;
        // Name is written to its backing field directly, bypassing Set, while Id and PreviewVM are
        // assigned through their property setters.
        this._Name = name;
        this.PreviewVM = previewVM;
    }

    /// <summary>
    /// Set raises PropertyChanged only when the value actually changes.
    /// </summary>
    public int Id { get => _Id; set => Set(ref _Id, value); }
    public bool IsRecording { get => _IsRecording; set => Set(ref _IsRecording, value); }
    public string Name { get => _Name; set => Set(ref _Name, value); }
    public PreviewVM PreviewVM { get => _PreviewVM; set => Set(ref _PreviewVM, value); }
}
