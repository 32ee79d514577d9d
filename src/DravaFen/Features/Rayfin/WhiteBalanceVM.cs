using SoldeNiaTools.Interfaces;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The camera's white balance.
    /// </summary>
    public class WhiteBalanceVM
    {
        public WhiteBalanceVM(RestHelper restHelper, IDispatcher dispatcher)
        {
        }
    }
}
