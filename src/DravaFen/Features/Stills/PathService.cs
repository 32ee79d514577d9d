using SoldeNia.Core.Interfaces;
using System.IO;

namespace DravaFen.Features.Stills
{
    /// <summary>
    /// Holds a full path template (base folder, folder template and file name template) and gives
    /// the paths its parser fills from it.
    /// </summary>
    public class PathService
    {
        public PathService(IPathParsingService pathParsingService)
        {
            PathParsingService = pathParsingService;
        }

        public IPathParsingService PathParsingService { get; }

        public string PathTemplate { get; set; } = string.Empty;

        /// <summary>
        /// The template filled now, with the given extension, for example "jpeg".
        /// </summary>
        public string GetParsedPath(string extension)
        {
            return PathParsingService.Parse(PathTemplate) + "." + extension;
        }

        /// <summary>
        /// A path is valid when it is full, on a drive or share that is there, and holds no character
        /// a path cannot hold.
        /// </summary>
        public static bool IsPathValid(string path, out string reason)
        {
            if (string.IsNullOrWhiteSpace(path) || !Path.IsPathFullyQualified(path))
            {
                reason = "Please select a folder to save to.";
                return false;
            }

            if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || !Directory.Exists(Path.GetPathRoot(path)))
            {
                reason = "The folder cannot be reached: " + path;
                return false;
            }

            reason = string.Empty;
            return true;
        }

        public bool IsPathValid(out string reason)
        {
            return IsPathValid(PathTemplate, out reason);
        }
    }
}
