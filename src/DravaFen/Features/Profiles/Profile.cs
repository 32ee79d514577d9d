using System.Collections.Generic;
using SoldeNia.Core.Models;
using SoldeNia.Standard.Interfaces;

namespace DravaFen.Features.Profiles
{
    /// <summary>
    /// A named set of channel profiles, one for each channel in order, kept in
    /// Settings\profiles.json.
    /// </summary>
    public class Profile : IId
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public List<Channel> Channels { get; set; } = new();
    }
}
