/*
 * Adds each item of a sequence to an ObservableCollection with one Add per item, so a separate
 * change notification is raised for every item.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Renledex.Utilities
{
    public static class ObservableCollectionExtensionMethods
    {
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> range)
        {
            foreach (var item in range)
            {
                collection.Add(item);
            }
        }
    }
}
