using GalaSoft.MvvmLight;

public sealed class AddressSettings : ObservableObject
{
    private string mIPAddress;

    public AddressSettings() { }

    public string IPAddress
    {
        // Returns null until a value is set; the ! only silences warnings.
        get => mIPAddress!;

        set => Set("File", ref mIPAddress, value);
    }
}
