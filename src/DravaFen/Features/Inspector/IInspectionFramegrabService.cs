using System.Threading.Tasks;

namespace DravaFen.Features.Inspector
{
    /// <summary>
    /// Takes a channel's still for the inspection.
    /// </summary>
    public interface IInspectionFramegrabService
    {
        /// <summary>Gives the file saved, or null when none was.</summary>
        Task<string> TakeFramegrabAsync();
    }
}
