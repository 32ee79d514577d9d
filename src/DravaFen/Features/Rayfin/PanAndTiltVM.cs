using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using System.Threading.Tasks;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The pan and tilt unit a channel's camera moves with; kept in settings by channel.
    /// </summary>
    public class PanAndTiltVM : ISetting, IId
    {
        public PanAndTiltVM(int id, RestHelper restHelper)
        {
            Id = id;
        }

        [PrimaryKey]
        public int Id { get; set; }

        public Task ApplySettingsAsync(object clone) => Task.CompletedTask;
    }
}
