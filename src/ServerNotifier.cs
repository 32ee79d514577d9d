/*
 * Reports values to the server on port 8088 of the configured address. Each call serializes a
 * string dictionary with Newtonsoft.Json, posts it to its own route as a text body, and then
 * disposes its client. Exceptions are caught and dropped, so callers never see a failure.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

public sealed class ServerNotifier
{
    private readonly AddressSettings _addressSettings;

    public ServerNotifier(AddressSettings addressSettings)
    {
        _addressSettings = addressSettings;
    }

    /// <summary>
    /// Set to true once a post returns in ReportWithName or ReportDictionary; PostAsync does not
    /// throw on an error status, so an error answer also sets it.
    /// </summary>
    private bool _connectedState = false;

    private void SetConnected(bool connected) => _connectedState = connected;

    public async Task ReportWithName(DirectoryNode item)
    {
        using var client = new HttpClient()
        {
            BaseAddress = new Uri("http://" + _addressSettings.IPAddress + ":8088/")
        };

        try
        {
            // Sends one pair, such as {"ConnectionState":"<name>"}, whose value is the node's
            // GetName() result; a null item throws here and the catch swallows it.
            var connectState = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, string>
                { { "ConnectionState", item.GetName() } });

            // StringContent without a media type goes out as text/plain in UTF-8, not
            // application/json.
            await client.PostAsync("setDictionary", new StringContent(connectState));
            SetConnected(true);
        }
        catch (Exception)
        {
            ;
        }
    }

    public async Task ReportDictionary(Dictionary<string, string> values)
    {
        using var client = new HttpClient()
        {
            BaseAddress = new Uri("http://" + _addressSettings.IPAddress + ":8088/")
        };

        try
        {
            var content = Newtonsoft.Json.JsonConvert.SerializeObject(values);

            await client.PostAsync("unreadable-endpoint-2", new StringContent(content));
            SetConnected(true);
        }
        catch (Exception)
        {
            ;
        }
    }

    public async Task ReportConditional(DirectoryNode item)
    {
        // Returns before any client is created; unlike the other two methods, this one never sets
        // the connected state.
        if (item == null)
            return;

        using var client = new HttpClient()
        {
            BaseAddress = new Uri("http://" + _addressSettings.IPAddress + ":8088/")
        };

        try
        {
            var content = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, string>
                { { "ConnectionState", item.GetName() } });

            await client.PostAsync("unreadable-endpoint-3", new StringContent(content));
        }
        catch (Exception)
        {
            ;
        }
    }
}
