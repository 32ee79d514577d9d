/*
 * Adds constructors that build a preview item from an id and a name, optionally with the server's
 * preview, file class and result address. Each one chains to the three-argument constructor and
 * supplies a new PreviewVM unless the caller passes one in.
 */
using SoldeNiaTools.SoldeNiaLive.Models;
using SoldeNiaTools.SoldeNiaLive.ViewModels;

public sealed partial class PreviewItem
{
    public PreviewItem(int id, string name) : this(id, name, new PreviewVM())
    {
    }

    public PreviewItem(int id, string name, SoldeNiaPreview preview, SoldeNiaFileClass fileClass) : this(id, name, new PreviewVM())
    {
        Preview = preview;
        FileClass = fileClass;
    }

    public PreviewItem(int id, string name, SoldeNiaPreview preview, PreviewVM previewVM, SoldeNiaFileClass fileClass, string resultUrl) : this(id, name, previewVM)
    {
        Preview = preview;
        FileClass = fileClass;
        ResultUrl = resultUrl;
    }

    public SoldeNiaPreview Preview { get; }

    public SoldeNiaFileClass FileClass { get; }

    /// <summary>
    /// The address the server gave for the channel's result when it started it.
    /// </summary>
    public string ResultUrl { get; }
}
