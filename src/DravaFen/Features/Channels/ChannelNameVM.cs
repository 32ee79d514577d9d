using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;

namespace DravaFen.Features.Channels
{
    /// <summary>
    /// The name a channel goes by in paths, streams and profiles; saved with the settings under the
    /// channel's number.
    /// </summary>
    public class ChannelNameVM : ObservableObject, ISetting, IId
    {
        private string channelName;

        public ChannelNameVM(int channelIndex)
        {
            Id = channelIndex;
            channelName = $"Channel {channelIndex}";
        }

        public string ChannelName
        {
            get => channelName;
            set => Set(nameof(ChannelName), ref channelName, value);
        }

        [PrimaryKey]
        public int Id { get; set; }

        public Task ApplySettingsAsync(object clone)
        {
            ChannelName = ((ChannelNameVM)clone).ChannelName;
            return Task.CompletedTask;
        }
    }
}
