// Stand-in for the maker's SoldeNia.Core.Enums: how a stream is sent to the cloud.
namespace SoldeNia.Core.Enums
{
    public enum TransmissionTypes
    {
        WebRTC,
        SRT,
    }
}
