using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IxtaDex.Tools
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// The items in a new ObservableCollection, in the same order.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
        {
            return new ObservableCollection<T>(items ?? new T[0]);
        }
    }
}
