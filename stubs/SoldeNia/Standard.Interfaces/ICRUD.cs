// Stand-in for the maker's SoldeNia.Standard.Interfaces: a store of entries, one table per type,
// each entry keyed by its [PrimaryKey] property.
namespace SoldeNia.Standard.Interfaces
{
    public interface ICRUD
    {
        /// <summary>The saved copy of the entry of the same type and key, or null.</summary>
        object Read(object entry);

        /// <summary>Creates or replaces the saved copies of the entries.</summary>
        void Update(params object[] entries);
    }
}
