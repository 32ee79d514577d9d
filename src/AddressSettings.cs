using GalaSoft.MvvmLight;

public sealed partial class AddressSettings : ObservableObject
{
    private string mIPAddress;

    public AddressSettings() { }

    public string IPAddress
    {
        // Returns null until a value is set.
        get => mIPAddress;

        set => Set("IPAddress", ref mIPAddress, value);
    }
}
