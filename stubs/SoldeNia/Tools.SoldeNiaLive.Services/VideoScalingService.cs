// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Services: gives a media engine source scaled
// to a size and frame rate. The scaled object keeps the size, the rate and its source; it renders
// nothing.
using System.Drawing;
using System.Globalization;
using MPLATFORMLib;

namespace SoldeNiaTools.SoldeNiaLive.Services
{
    public class VideoScalingService
    {
        public IMPlugins GetScaledSource(IMObject source, Size resolution, double frameRate)
        {
            var scaled = new MMixerClass();
            scaled.PropsSet("video_size", $"{resolution.Width}x{resolution.Height}");
            scaled.PropsSet("rate", frameRate.ToString(CultureInfo.InvariantCulture));
            scaled.ObjectStart(source);
            return scaled;
        }
    }
}
