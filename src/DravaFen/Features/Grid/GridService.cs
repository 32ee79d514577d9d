/*
 * Groups the grid mode's parts so callers reach them through one object; GridMode, for example,
 * reaches PictureSavingService through the Locator's GridService. It only stores what it is given
 * and has no behavior of its own.
 */
using GalaSoft.MvvmLight;
using DravaFen.Features.Stills;

namespace DravaFen.Features.Grid
{
    public class GridService
    {
        /// <summary>
        /// Two GridRecordingVM instances are taken, the first kept as GridRecordingVM and the
        /// second as ClipRecordingVM, so swapping those arguments swaps their roles. No argument is
        /// checked for null.
        /// </summary>
        public GridService(GridPathSourceVM gridPathSourceVM,
                           GridRecordingVM gridRecordingVM,
                           GridRecordingVM clipRecordingVM,
                           PictureSavingService pictureSavingService,
                           GlobalStateListener globalStateListener,
                           GridMixerService gridMixerService)
        {
            PathSourceVM = gridPathSourceVM;
            GridRecordingVM = gridRecordingVM;
            ClipRecordingVM = clipRecordingVM;
            PictureSavingService = pictureSavingService;
            GlobalStateListener = globalStateListener;
            GridMixerService = gridMixerService;
        }

        public GlobalStateListener GlobalStateListener { get; }
        public GridMixerService GridMixerService { get; }
        public GridRecordingVM GridRecordingVM { get; }
        public GridRecordingVM ClipRecordingVM { get; }
        public GridPathSourceVM PathSourceVM { get; }
        public PictureSavingService PictureSavingService { get; }
    }
}
