/*
 * Tracks whether a SignalR hub connection is up and publishes that through IsConnected, which
 * raises PropertyChanged and IsConnectedChanged only when the value actually changes. StartAsync
 * opens the connection and keeps retrying after failures, and the Closed, Reconnecting and
 * Reconnected callbacks keep IsConnected in step with the connection afterwards. The mock variant
 * reports connected as soon as StartAsync is called.
 */
using GalaSoft.MvvmLight;
using Microsoft.AspNetCore.SignalR.Client;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace DravaFen.Features.Hub {
    /// <summary>
    /// Primary connection hub for the client
    /// </summary>
    public class ClientHubConnectionService : ObservableObject, IConnectionService {
        private readonly HubConnection connection;
        private bool isConnected;

        public ClientHubConnectionService(HubConnection connection) {
            this.connection = connection;

            // Setup initial state
            IsConnected = connection.State == HubConnectionState.Connected;

            // Setup event handlers
            connection.Closed += Connection_Closed;
            connection.Reconnected += Connection_Reconnected;
            connection.Reconnecting += Connection_Reconnecting;
        }

        public event EventHandler<bool>? IsConnectedChanged;
        public bool IsConnected {
            get => isConnected;
            set {
                if (Set(nameof(IsConnected), ref isConnected, value)) {
                    IsConnectedChanged?.Invoke(this, value);
                }
            }
        }

        public async Task StartAsync() {
            // Don't bother with connecting if we're already connected
            if (connection.State == HubConnectionState.Reconnecting || connection.State == HubConnectionState.Connecting) {
                return;
            }
            if (connection.State == HubConnectionState.Connected) {
                IsConnected = true;
                return;
            }

            try {
                await connection.StartAsync();
            }
            catch (Exception e) {
                // Failures are written to the Windows event log, then StartAsync calls itself
                // after five seconds with no attempt limit, so the returned task does not complete
                // until a start succeeds or another connect is found in progress.
                EventLog.WriteEntry(nameof(ClientHubConnectionService), $"Failed to connect to hub.\n{e.Message}\n{e.InnerException}", EventLogEntryType.Error);
                // Wait five seconds before trying to connect again
                await Task.Delay(5000);
                await StartAsync();
                return;
            }

            // State is read again rather than assumed, so IsConnected reflects whatever state the
            // connection is in once the start returns.
            IsConnected = connection.State == HubConnectionState.Connected;
        }

        private Task Connection_Closed(Exception? arg) {
            IsConnected = false;
            return Task.CompletedTask;
        }
        private Task Connection_Reconnected(string? arg) {
            EventLog.WriteEntry(nameof(ClientHubConnectionService), $"Connection was lost {this.connection.State}", EventLogEntryType.Warning);
            IsConnected = true;
            return Task.CompletedTask;
        }
        private Task Connection_Reconnecting(Exception? arg) {
            EventLog.WriteEntry(nameof(ClientHubConnectionService), $"Connection was lost {this.connection.State}", EventLogEntryType.Warning);
            IsConnected = false;
            return Task.CompletedTask;
        }
    }

    public class MockClientHubConnectionService : ObservableObject, IConnectionService {
        private bool isConnected;

        public event EventHandler<bool>? IsConnectedChanged;
        public bool IsConnected {
            get => isConnected;
            set {
                if (Set(nameof(IsConnected), ref isConnected, value)) {
                    IsConnectedChanged?.Invoke(this, value);
                }
            }
        }

        public async Task StartAsync() {
            IsConnected = true;
        }
    }
}
