// Stand-in for the maker's SoldeNia.Core.Interfaces: fills the ${...} fields of a path template.
// ${channel} is the channel number, ${channelname} its name, ${type} the kind of media ("Videos",
// "Stills"...), and a field of date letters (${yyyy}, ${MM}, ${dd}, ${HH}, ${mm}, ${ss}, ${fff}...)
// the time in that custom format. Other fields are left as they are.
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace SoldeNia.Core.Interfaces
{
    public class PathParsingService : IPathParsingService
    {
        private static readonly Regex Field = new(@"\$\{(\w+)\}");
        private static readonly Regex TimeField = new("^[yMdHhmsfFt]+$");
        private readonly int channel;
        private readonly Func<string> channelName;
        private readonly ITimeSourceService timeSource;
        private readonly string type;

        public PathParsingService(int channel, Func<string> channelName, ITimeSourceService timeSource, string type)
        {
            this.channel = channel;
            this.channelName = channelName;
            this.timeSource = timeSource;
            this.type = type;
        }

        /// <summary>Fills every field at the time source's time.</summary>
        public string Parse(string template)
        {
            string parsed = Field.Replace(template, m => m.Groups[1].Value switch
            {
                "channel" => channel.ToString(CultureInfo.InvariantCulture),
                "channelname" => channelName(),
                _ => m.Value,
            });
            return Parse(parsed, timeSource.Now(), type);
        }

        /// <summary>Fills the time and ${type}; the channel fields are left for a channel's parser.</summary>
        public static string Parse(string template, DateTime time, string type)
        {
            return Field.Replace(template, m =>
            {
                string name = m.Groups[1].Value;
                if (name == "type")
                {
                    return type;
                }

                // A one-letter field is a custom format too, not a standard one ("d" is the day).
                return TimeField.IsMatch(name) ? time.ToString(name.Length == 1 ? "%" + name : name, CultureInfo.InvariantCulture) : m.Value;
            });
        }
    }
}
