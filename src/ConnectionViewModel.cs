/*
 * Tracks whether a device at the configured IP address answers over HTTP, and exposes the result
 * as a three-state IsConnected for binding. SendPingAsync runs the first check: it sets
 * IsConnected to null, asks SendPingLocalAsync for the status flag and, if that is up, requests a
 * count from a second endpoint. It starts the five-second timer only when that count is positive.
 * Each tick then runs PollConnectionAsync, which shares a failure counter across ticks. Every real
 * change of IsConnected raises the private event that forwards the value and the transitioner to
 * OnIsConnectedChanged.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using GalaSoft.MvvmLight;
using SoldeNia.Core.Desktop.Services;
using GalaSoft.MvvmLight.CommandWpf;

public sealed partial class ConnectionViewModel : ObservableObject
{
    #region Fields

    private readonly AddressSettings        _addressSettings;

    /// <summary>
    /// Fires every 5000 ms until stopped. Elapsed runs on a thread-pool thread, so polling sets
    /// properties off the UI thread.
    /// </summary>
    private readonly System.Timers.Timer    _timer = new System.Timers.Timer(5000){AutoReset=true};

    private RelayCommand                    _cmdConnect;
    private RelayCommand                    _cmdDisconnect;
    /// <summary>
    /// Counts consecutive failed polls. It is changed only through Interlocked because ticks can
    /// overlap while a request waits up to its 5-second timeout.
    /// </summary>
    private int                             _connectionCount;
    private RelayCommand<string>            _cmdConnectToIP;
    private RelayCommand                    _cmdFindMyDVR;
    /// <summary>
    /// Starts false. Null marks a check in progress and is set at the start of SendPingAsync.
    /// </summary>
    private bool?                           _isConnected = false;
    private EventHandler<bool?>?            _isConnectedChanged;
    private bool                            _isLocal;
    private string                          _endpointMessage = string.Empty;

    #endregion

    #region Constructor

    public ConnectionViewModel(AddressSettings settings, TransitionerService transitioner)
    {
        if ( transitioner is null )
        {
            throw new ArgumentNullException( FrameGuard.kl(-249783506) );
        }
        _addressSettings = settings ?? throw new ArgumentNullException( FrameGuard.kl(-249783503) );

        // The lambda captures transitioner, so every raise of the event passes it along without
        // storing it in a field.
        _isConnectedChanged += (sender, connected) => OnIsConnectedChanged(transitioner, connected);
        // The task is discarded, so each tick starts an independent poll without waiting for
        // earlier ones.
        _timer.Elapsed += (sender, e) => _ = PollConnectionAsync();
    }

    #endregion

    #region Properties

    public RelayCommand ConnectCmd
    {
        // The command is created on first access and reused afterwards, so bindings always receive
        // the same instance.
        get { return _cmdConnect ??= new RelayCommand(OnConnectCmd); }
    }
    public RelayCommand DisonnectCmd
    {
        get { return _cmdDisconnect ??= new RelayCommand(OnDisconnectCmd); }
    }
    public RelayCommand<string> ConnectToIPCmd
    {
        get
        {
            return _cmdConnectToIP ??= new RelayCommand<string>(ConnectToIP);
        }
    }

    public RelayCommand FindMyDvrCmd
    {
        get
        {
            // The static lambda captures no instance state. Task.Run moves the call off the UI
            // thread, and nothing awaits the returned task.
            return _cmdFindMyDVR ??= new RelayCommand(static () =>
                Task.Run(SoldeNia.Standard.FindMyDvr.Program.MainWithArgs)
            );
        }
    }

    public bool? IsConnected
    {
        get
        {
            return this._isConnected;
        }
        set
        {
            // Set returns true only when the value actually changes, so the event fires on
            // transitions such as false to null to true, not on repeated true.
            if (this.Set( FrameGuard.kl(-249783356), ref this._isConnected, value))
            {
                this._isConnectedChanged?.Invoke(this, value);
            }
        }
    }

    public bool IsLocal
    {
        get { return _isLocal; }
        set { this.Set( FrameGuard.kl(-249783338), ref _isLocal, value ); }
    }

    public string ResultMessage
    {
        get
        {
            return this._endpointMessage;
        }
        set
        {
            this.Set( FrameGuard.kl(-249783324), ref this._endpointMessage, value);
        }
    }

    #endregion

    #region Methods

    private async Task CheckConnectionAsync()
    {
        IsConnected = await SendPingLocalAsync();
    }

    private async Task PollConnectionAsync()
    {
        // With no address there is nothing to poll, and IsConnected keeps its current value.
        if ( _addressSettings.IPAddress is null )
        {
            return;
        }
        if (await SendPingLocalAsync())
        {
            System.Threading.Interlocked.Exchange(ref this._connectionCount, 0);
            this.IsConnected = true;
        }
        else
        {
            // Example: after a success the counter is 0. Three failures raise it to 3 and
            // IsConnected stays true. The fourth consecutive failure gives 4 > 3 and sets it
            // false.
            if (System.Threading.Interlocked.Increment(ref this._connectionCount) > 3)
            {
                this.IsConnected = false;
            }
        }
    }

    private async Task SendPingAsync()
    {
        // Bindings see null as pending before the first await.
        IsConnected = null;
        try
        {
            using (HttpClient httpClient = new HttpClient())
            {
                httpClient.BaseAddress = new System.Uri( FrameGuard.kl(-249783994) + _addressSettings.IPAddress! + FrameGuard.kl(-249783980) );
                httpClient.Timeout = TimeSpan.FromSeconds(5.0);
                IsConnected = await SendPingLocalAsync();
                // The count endpoint is queried only after the status ping reports true.
                if ( IsConnected == true )
                {
                    // The count stays 0 for a non-OK response, so that case ends as not connected
                    // but without the zero-count message.
                    int count = 0;
                    HttpResponseMessage httpResponseMessage = await httpClient.GetAsync( FrameGuard.kl(-249784119) );
                    if ( httpResponseMessage.StatusCode == System.Net.HttpStatusCode.OK )
                    {
                        count = await httpResponseMessage.Content.ReadFromJsonAsync<int>();
                        if ( count == 0 )
                        {
                            ResultMessage = FrameGuard.kl(-249784087);
                        }
                    }
                    // Example: a count of 3 gives true and starts polling. A count of 0 or a
                    // failed request gives false.
                    IsConnected = count > 0;
                    if ( IsConnected == true )
                    {
                        _timer.Start();
                    }
                }
                else
                {
                    ResultMessage = FrameGuard.kl(-249783476);
                }
            }
        }
        catch
        {
            // Any exception, such as a bad URI, a timeout or unreadable JSON, ends as disconnected
            // with the same message as a failed ping.
            IsConnected = false;
            ResultMessage = FrameGuard.kl(-249783476);
        }
    }

    private async Task<bool> SendPingLocalAsync()
    {
        try
        {
            HttpClient httpClient = new HttpClient();
            // The URI is built the same way as in SendPingAsync. An exception here is caught below
            // and reported as false.
            httpClient.BaseAddress = new System.Uri( FrameGuard.kl(-249783994) + _addressSettings.IPAddress! + FrameGuard.kl(-249783980) );
            httpClient.Timeout = TimeSpan.FromSeconds(5.0);
            using ( httpClient )
            {
                HttpResponseMessage httpResponseMessage = await httpClient.GetAsync( FrameGuard.kl(-249783538) );
                if (httpResponseMessage.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Dictionary<string, bool> dictionary = await httpResponseMessage.Content.ReadFromJsonAsync<Dictionary<string, bool>>();
                    // Returns true only when the JSON object has the key and its value is true. A
                    // missing key or false gives false, and a null body throws and is caught as
                    // false.
                    return dictionary.ContainsKey( FrameGuard.kl(-249783525) ) && dictionary[ FrameGuard.kl(-249783525) ];
                }
            }
            // A non-OK status counts as unreachable.
            return false;
        }
        catch
        {
            return false;
        }
    }

    #endregion
}
