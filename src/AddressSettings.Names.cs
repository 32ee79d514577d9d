using System;
using System.Net;

public sealed partial class AddressSettings
{
    /// <summary>
    /// The name a new recording is saved under, from the local time it starts.
    /// </summary>
    public static string GetFileName() => DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");

    /// <summary>
    /// This machine's name, under which the server reaches the streams it publishes.
    /// </summary>
    public static string GetHostName() => Dns.GetHostName();
}
