/*
 * Asks the server at the configured IP address, port 56800, whether streams are active, reading a
 * JSON boolean from ReadActiveStreams and answering false on any failure.
 */
using GalaSoft.MvvmLight;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

public sealed partial class ServerStatusChecker : ObservableObject
{
    private readonly AddressSettings addressSettings;

    public ServerStatusChecker(AddressSettings addressSettings)
    {
        this.addressSettings = addressSettings;
    }

    /// <summary>
    /// A malformed IPAddress makes the Uri constructor throw before the try, so that exception
    /// reaches the caller.
    /// </summary>
    public async Task<bool> ReadActiveStreamsAsync()
    {
        using HttpClient Client = new()
        {
            BaseAddress = new Uri("http://" + this.addressSettings.IPAddress + ":56800/")
        };
        try
        {
            var response = await Client.GetAsync("ReadActiveStreams");
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<bool>();
            }
            else
            {
                return false;
            }
        }
        catch
        {
            // Network errors, timeouts and unparsable bodies also yield false, indistinguishable
            // from no active streams.
            return false;
        }
    }
}
