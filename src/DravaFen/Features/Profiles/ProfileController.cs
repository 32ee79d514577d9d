using Microsoft.AspNetCore.SignalR.Client;

namespace DravaFen.Features.Profiles
{
    /// <summary>
    /// Answers the client hub's profile calls: GetProfile returns what the channels run now,
    /// ApplyProfile runs a kept profile by number, StopProfile stops every channel.
    /// </summary>
    public class ProfileController
    {
        public ProfileController(HubConnection hubConnection, ProfileService profileService)
        {
            hubConnection.On("GetProfile", () => profileService.GetProfile());
            hubConnection.On<int>("ApplyProfile", id => profileService.ApplyAsync(id));
            hubConnection.On("StopProfile", () => profileService.StopAsync());
        }
    }
}
