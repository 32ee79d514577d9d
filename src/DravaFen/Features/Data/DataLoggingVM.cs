using DravaFen.Features.Stills;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;

namespace DravaFen.Features.Data
{
    /// <summary>
    /// Where the data log goes (a base folder with folder and file name templates, as the stills
    /// have), and its start and stop.
    /// </summary>
    public class DataLoggingVM : PicturePathVM
    {
        private readonly PathService pathService;
        private readonly DataLoggingService dataLoggingService;
        private RelayCommand startCmd;
        private RelayCommand stopCmd;

        [JsonConstructor]
        public DataLoggingVM(int id) : base(id)
        {
        }

        public DataLoggingVM(PathService pathService, DataLoggingService dataLoggingService, int id) : base(id, pathService)
        {
            this.pathService = pathService;
            this.dataLoggingService = dataLoggingService;
        }

        [JsonIgnore]
        public bool IsLogging => dataLoggingService.IsLogging;

        /// <summary>Logs to the path the templates give now; nothing while no folder is chosen.</summary>
        [JsonIgnore]
        public RelayCommand StartCmd => startCmd ??= new RelayCommand(() =>
        {
            if (!pathService.IsPathValid(out _))
                return;
            dataLoggingService.Start(pathService.GetParsedPath("csv"));
            RaisePropertyChanged(nameof(IsLogging));
        });

        [JsonIgnore]
        public RelayCommand StopCmd => stopCmd ??= new RelayCommand(() =>
        {
            dataLoggingService.Stop();
            RaisePropertyChanged(nameof(IsLogging));
        });
    }
}
