// Stand-in for the maker's SoldeNia.Standard.Inspections.Services: the recent inspections, which
// the inspector service is handed.
using System.Collections.Generic;
using System.Threading.Tasks;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;

namespace SoldeNia.Standard.Inspections.Services
{
    public class RecentInspectionService : ISetting, IId
    {
        public RecentInspectionService(int id)
        {
            Id = id;
        }

        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>The folders of the inspections last worked on, saved with the settings.</summary>
        public List<string> RecentInspections { get; } = new();

        public Task ApplySettingsAsync(object clone)
        {
            RecentInspections.Clear();
            RecentInspections.AddRange(((RecentInspectionService)clone).RecentInspections);
            return Task.CompletedTask;
        }
    }
}
