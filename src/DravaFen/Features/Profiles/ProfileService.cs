using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DravaFen.Features.Clients;
using DravaFen.Services;

namespace DravaFen.Features.Profiles
{
    /// <summary>
    /// Reads back, keeps, applies and stops the channels' profiles through the channel service.
    /// </summary>
    public class ProfileService
    {
        private readonly ChannelService channelService;
        private readonly int numberOfChannels;
        private readonly AutoIncrementCRUD<Profile> profiles;

        public ProfileService(ChannelService channelService, AutoIncrementCRUD<Profile> profiles, int numberOfChannels)
        {
            this.channelService = channelService;
            this.profiles = profiles;
            this.numberOfChannels = numberOfChannels;
        }

        public IEnumerable<Profile> Profiles => profiles.ReadAll();

        /// <summary>
        /// What each channel runs now.
        /// </summary>
        public Profile GetProfile() => new() { Channels = channelService.GetChannels() };

        /// <summary>
        /// Keeps what the channels run now under a name, with the next number.
        /// </summary>
        public Profile Save(string name)
        {
            Profile profile = GetProfile();
            profile.Name = name;
            return profiles.Create(profile);
        }

        /// <summary>
        /// Runs a kept profile's channels on as many channels as this machine has.
        /// </summary>
        public async Task ApplyAsync(int id)
        {
            Profile profile = profiles.Read(id) ?? throw new KeyNotFoundException($"There is no profile {id}.");
            for (int i = 0; i < Math.Min(numberOfChannels, profile.Channels.Count); i++)
                await channelService.ExecuteChannelAsync(i, profile.Channels[i]);
        }

        public Task StopAsync() => channelService.StopAllAsync();
    }
}
