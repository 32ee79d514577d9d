using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading.Tasks;
using MLPROXYLib;

[AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = false)]
internal sealed class AssemblyFlagAttribute : Attribute
{
    bool wildcard;
    bool initialized;
    public AssemblyFlagAttribute(bool on)
    {
        wildcard = on;
        initialized = true;
    }
}

public sealed class ComProxyHolder
{
    private static CoMLProxyClass? _comLProxy;

    public ComProxyHolder()
    {
    }

    private static string _dicVar = "dicMachine";
}

public sealed partial class ServerNotifier
{
    private readonly AddressSettings _machine;

    public ServerNotifier(AddressSettings machine)
    {
        _machine = machine;
    }

    private bool _connectedState = false;

    public async Task ReportWithName(DirectoryNode item)
    {
        // The address is built from IPAddress on every call, so a changed setting applies to the
        // next report.
        using var client = new HttpClient()
        {
            BaseAddress = new Uri("http://" + _machine.IPAddress + ":8088/")
        };

        try
        {
            // The body is a single-entry JSON object, for example {"ConnectionState":"Cam1"}.
            var connectState = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, string>
                { { "ConnectionState", item.GetName() } });

            await client.PostAsync("setDictionary", new StringContent(connectState));
            // Reached after any HTTP response, whatever its status code; only a thrown exception
            // skips it.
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
            BaseAddress = new Uri("http://" + _machine.IPAddress + ":8088/")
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

    /// <summary>
    /// Unlike the other report methods, this one never marks the station as connected.
    /// </summary>
    public async Task ReportConditional(DirectoryNode item)
    {
        // A null item returns before any request is built or sent.
        if (item == null)
            return;

        using var client = new HttpClient()
        {
            BaseAddress = new Uri("http://" + _machine.IPAddress + ":8088/")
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

public sealed class NameEqualityComparer : IEqualityComparer<DirectoryNode>
{
    public NameEqualityComparer()
    {
    }

    public bool Equals(DirectoryNode? x, DirectoryNode? y)
    {
        // Two nodes are equal when their Name values match, so two null nodes, or two nodes with
        // null names, also count as equal.
        return x?.Name == y?.Name;
    }

    public int GetHashCode([DisallowNull] DirectoryNode obj)
    {
        // Hashes only Name, to stay consistent with Equals: two nodes both named "A" land in the
        // same bucket and collapse to one in Distinct.
        return HashCode.Combine(obj.Name);
    }
}
