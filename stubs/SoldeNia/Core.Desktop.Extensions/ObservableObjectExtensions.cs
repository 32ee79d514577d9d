// Stand-in for the maker's SoldeNia.Core.Desktop.Extensions: raises a property's change
// notification whenever the collection it holds changes.
using System.Collections.Specialized;
using GalaSoft.MvvmLight;

namespace SoldeNia.Core.Desktop.Extensions
{
    public static class ObservableObjectExtensions
    {
        public static void NotifyWhenCollectionChanges<T>(this ObservableObject owner, string propertyName)
        {
            var property = owner.GetType().GetProperty(propertyName);
            if (property?.GetValue(owner) is INotifyCollectionChanged collection)
            {
                collection.CollectionChanged += (_, _) => owner.RaisePropertyChanged(propertyName);
            }
        }
    }
}
