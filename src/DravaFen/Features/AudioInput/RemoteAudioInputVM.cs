/*
 * View model over a file-playing media object: IsStarted reports live playback state, and OpenCmd
 * points the object at a fixed local UDP source.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MPLATFORMLib;

namespace DravaFen.Features.AudioInput
{
    public class RemoteAudioInputVM
    {
        public RemoteAudioInputVM(MFileClass audioInput)
        {
            this.AudioInput = audioInput;
        }

        public MFileClass AudioInput { get; }
        
        public bool IsStarted
        {
            get
            {
                // Read from the object's state on every access, so it reflects playback at that
                // moment.
                AudioInput.ObjectStateGet(out eMState state);
                return state == eMState.M_STATE_PLAYING;
            }
        }

        private RelayCommand openCmd;
        public RelayCommand OpenCmd
        {
            get
            {
                // Created once, on first access; it only sets the source name and options and does
                // not start playback.
                return openCmd ??= new RelayCommand(() =>
                {
                    AudioInput.FileNameSet("udp://127.0.0.1:55555", "network.low_delay=true");
                });
            }
        }
    }
}
