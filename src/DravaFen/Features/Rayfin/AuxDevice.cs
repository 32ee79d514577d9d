namespace DravaFen.Features.Rayfin
{
    /// <summary>A device that can be plugged into the camera's auxiliary port.</summary>
    public record AuxDevice(string Name);
}
