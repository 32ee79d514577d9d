using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Models;
using System.Threading.Tasks;

namespace DravaFen.Features.AudioInput
{
    /// <summary>
    /// The audio input the channels' recordings take their sound from; kept in settings.
    /// </summary>
    public class AudioInputVM : ISetting, IId
    {
        public AudioInputVM(SoldeNiaLiveSource audioInput, IDispatcher dispatcher, int id)
        {
            Id = id;
        }

        [PrimaryKey]
        public int Id { get; set; }

        public Task ApplySettingsAsync(object clone) => Task.CompletedTask;
    }
}
