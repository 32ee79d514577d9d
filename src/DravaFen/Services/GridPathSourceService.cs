using DravaFen.Features.Stills;
using System.IO;

namespace DravaFen.Services
{
    /// <summary>
    /// Where grid-mode media go: the base folder, the folder template and the file name template,
    /// kept together as the full path template of a path service.
    /// </summary>
    public class GridPathSourceService : SCIPathSourceService
    {
        public GridPathSourceService(PathService pathService)
        {
            void Update(object? sender, object e) => pathService.PathTemplate = Path.Combine(BaseDirectory?.FullName ?? string.Empty, DirectoryTemplate ?? string.Empty, MediaFilenameTemplate ?? string.Empty);

            BaseDirectoryChanged += Update;
            DirectoryTemplateChanged += Update;
            FilenameTemplateChanged += Update;
        }
    }
}
