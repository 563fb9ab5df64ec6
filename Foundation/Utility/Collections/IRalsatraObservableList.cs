using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Ralsatra.ApplicationFramework.Foundation.Utility.Collections
{
    /// <summary>
    /// A list that notifies its listeners when it changes.
    /// </summary>
    /// <typeparam name="T">The type of the elements.</typeparam>
    public interface IRalsatraObservableList<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        /// <summary>
        /// Adds the <paramref name="items"/> to the end of the list.
        /// </summary>
        void AddRange(IEnumerable<T> items);

        /// <summary>
        /// Removes the <paramref name="items"/> from the list.
        /// </summary>
        /// <returns>true if every item was removed; false if any item was not found.</returns>
        bool RemoveRange(IEnumerable<T> items);
    }
}
