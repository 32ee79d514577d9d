/*
 * Offers a fixed list of tags to choose from, plus an insert command that is enabled only while a
 * tag is selected. SetFocusCmd hands the bound TextBox to OnIncludeBrowserSetFocus, and inserting
 * is left to OnInsert.
 */
using MaterialDesignThemes.Wpf;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Standard.Extensions;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

public sealed partial class TagInsertViewModel : ObservableObject
{
    #region Fields

    private TextBox? _textBox;

    #endregion
    #region Constructor

    public TagInsertViewModel()
    {
        // Adds thirteen fixed entries, which appear in the list in this order.
        Tags.AddRange(new[] { FrameGuard.kl(-249785758), FrameGuard.kl(-249785739), FrameGuard.kl(-249785730), FrameGuard.kl(-249785849), FrameGuard.kl(-249785848), FrameGuard.kl(-249785837), FrameGuard.kl(-249785824), FrameGuard.kl(-249785803), FrameGuard.kl(-249785794), FrameGuard.kl(-249785664), FrameGuard.kl(-249785653), FrameGuard.kl(-249785639), FrameGuard.kl(-249785621) });
        // Re-querying lets bound controls pick up the disabled state while no tag is selected.
        InsertCmd.RaiseCanExecuteChanged();
    }

    #endregion

    #region Properties

    public ObservableCollection<string> Tags { get; } = new ();

    private string? _selectedTag;
    public string? SelectedTag
    {
        get { return _selectedTag; }
        set { Set( FrameGuard.kl(-249785721), ref _selectedTag, value ); }
    }

    private RelayCommand? _cmdInsert;
    public RelayCommand InsertCmd
    {
        // The can-execute check fails for null or empty SelectedTag.
        get { return _cmdInsert ??= new RelayCommand(OnInsert, () => !string.IsNullOrEmpty(SelectedTag)); }
    }

    private RelayCommand<TextBox>? _cmdSetFocus;
    public RelayCommand<TextBox> SetFocusCmd
    {
        get { return _cmdSetFocus ??= new RelayCommand<TextBox>(OnIncludeBrowserSetFocus); }
    }

    #endregion
}
