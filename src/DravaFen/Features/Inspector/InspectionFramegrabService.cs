/*
 * Turns the still taker's FramegrabTaken event into an awaited result: the handler listens only
 * while the picture is taken.
 */
using DravaFen.Features.Stills;
using System.Threading.Tasks;

namespace DravaFen.Features.Inspector
{
    /// <summary>
    /// A channel's inspection stills, taken and saved by its still taking to the stills' path.
    /// </summary>
    public class InspectionFramegrabService : IInspectionFramegrabService
    {
        private readonly PictureTakingVM pictureTakingVM;

        public InspectionFramegrabService(PicturePathVM picturePathVM, PictureTakingVM pictureTakingVM)
        {
            this.pictureTakingVM = pictureTakingVM;
        }

        public async Task<string> TakeFramegrabAsync()
        {
            string file = null;
            // Each firing overwrites file; null if none fires before TakePictureAsync completes.
            void Taken(object sender, string e) => file = e;
            pictureTakingVM.FramegrabTaken += Taken;
            try
            {
                await pictureTakingVM.TakePictureAsync();
            }
            finally
            {
                // Removing it in finally keeps a failed take from leaving the handler attached.
                pictureTakingVM.FramegrabTaken -= Taken;
            }

            return file;
        }
    }
}
