using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using System.Threading.Tasks;

namespace DravaFen.Features.EthernetInput
{
    /// <summary>
    /// The configuration of a channel's network stream input; kept in settings by channel.
    /// </summary>
    public class EthernetInputConfigurationService : ISetting, IId
    {
        public EthernetInputConfigurationService(EthernetInputVM ethernetInput, int id)
        {
            Id = id;
        }

        [PrimaryKey]
        public int Id { get; set; }

        public Task ApplySettingsAsync(object clone) => Task.CompletedTask;
    }
}
