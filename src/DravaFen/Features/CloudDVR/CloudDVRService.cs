// Stand-in for the cloud DVR, which records a channel's stream in the cloud. The cloud cannot be
// reached from here, and nothing in the program calls it.
using DravaFen.ViewModels;

namespace DravaFen.Features.CloudDVR
{
    public class CloudDVRService
    {
        public CloudDVRService(SoldeNiaMultiStreamingVM streamingVM)
        {
        }
    }
}
