using GalaSoft.MvvmLight;

namespace DravaFen.Features.Channels
{
    /// <summary>
    /// The name a channel is shown, saved and streamed under.
    /// </summary>
    public class ChannelNameVM : ObservableObject
    {
        private string channelName;

        public ChannelNameVM(int id)
        {
            Id = id;
        }

        public int Id { get; set; }

        public string ChannelName { get => channelName; set => Set(ref channelName, value); }
    }
}
