// Stand-in for the maker's SoldeNiaTools.Factories: the job that deletes the temporary media
// files the program leaves in its folder under the system's temporary folder.
using System.IO;

namespace SoldeNiaTools.Factories
{
    public static class DeleteTempMediaFilesJobFactory
    {
        public static readonly string TempMediaFolder = Path.Combine(Path.GetTempPath(), "SoldeNiaMedia");

        public static DeleteTempMediaFilesJob Create() => new(new DirectoryInfo(TempMediaFolder));
    }

    public class DeleteTempMediaFilesJob
    {
        private readonly DirectoryInfo folder;

        public DeleteTempMediaFilesJob(DirectoryInfo folder)
        {
            this.folder = folder;
        }

        public void Execute()
        {
            if (!folder.Exists) return;
            foreach (FileInfo file in folder.EnumerateFiles())
            {
                try { file.Delete(); } catch (IOException) { }
            }
        }
    }
}
