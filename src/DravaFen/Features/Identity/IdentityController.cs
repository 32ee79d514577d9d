using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.Core.Features.Client;
using DravaFen.Services;
using SoldeNiaTools.DiveLog;
using SoldeNiaTools.Helpers;
using System;
using System.Collections.Generic;

namespace DravaFen.Features.Identity {
    /// <summary>
    /// Answers the hub's "GetIdentity" request by sending back a flat string map through
    /// "RegisterIdentity". Nothing is sent until the hub asks, so registration is repeated on every
    /// request.
    /// </summary>
    public class IdentityController {
        public IdentityController(HubConnection hubConnection, (string groupName, string groupId) identityPiece) {
            hubConnection.On("GetIdentity", async () => {
                // The default identification is always going to be things this controller knows
                Dictionary<string, string> sentIdentifications = InspectionHelpers.ToDictionary(
                    new ClientIdentity(
                        ConnectionId: hubConnection.ConnectionId,
                        EnvironmentMachineName: Environment.MachineName,
                        MACAddress: StreamCheck.GetMACAddress,
                        identityPiece.groupName),
                    excludedPropertyNames: Array.Empty<string>()
                );
                // Always add GroupId
                sentIdentifications.Add("GroupId", identityPiece.groupId);

                // Add identifications specific to the application
                sentIdentifications.Add("Type", $"{SKUService.ApplicationTitle.Replace("SoldeNia", string.Empty).Trim()}");
                // The value is the bool formatted as text, so the hub receives "True" or "False".
                sentIdentifications.Add("CanStream", $"{SKUService.ShowStreaming}");

                // As an additional safety measure that ConnectionId is right in the unlikely event it is overwritten by something else
                if (!sentIdentifications.ContainsKey(nameof(hubConnection.ConnectionId))) {
                    // Dictionary.Add throws on a duplicate key, so the key is created only when
                    // missing and then always overwritten below.
                    sentIdentifications.Add(nameof(hubConnection.ConnectionId), string.Empty);
                }
                // The ConnectionId is read at the moment of the request, so after a reconnect the
                // hub receives the current id.
                sentIdentifications[nameof(hubConnection.ConnectionId)] = hubConnection.ConnectionId;

                // Provide the identification information to the hub
                await hubConnection.InvokeAsync("RegisterIdentity", sentIdentifications);
            });
        }
    }
}
