using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using System.Threading.Tasks;

namespace DravaFen.Services
{
    /// <summary>
    /// A channel's view popped out into a window of its own; kept in settings by channel.
    /// </summary>
    public class PopoutService : ISetting, IId
    {
        public PopoutService(int id)
        {
            Id = id;
        }

        [PrimaryKey]
        public int Id { get; set; }

        public Task ApplySettingsAsync(object clone) => Task.CompletedTask;
    }
}
