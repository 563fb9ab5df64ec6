using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ralsatra.ApplicationFramework.Foundation.Utility.Collections
{
    /// <summary>
    /// An <see cref="ObservableCollection{T}"/> that adds and removes ranges of items.
    /// </summary>
    /// <typeparam name="T">The type of the elements.</typeparam>
    public class RalsatraObservableList<T> : ObservableCollection<T>, IRalsatraObservableList<T>
    {
        /// <summary>
        /// Initializes a new, empty instance of the <see cref="RalsatraObservableList{T}"/> class.
        /// </summary>
        public RalsatraObservableList()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RalsatraObservableList{T}"/> class that holds the elements of the <paramref name="list"/>.
        /// </summary>
        public RalsatraObservableList(List<T> list)
            : base(list)
        {
        }

        /// <summary>
        /// Adds the <paramref name="items"/> to the end of the list, one at a time.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Removes the <paramref name="items"/> from the list, one at a time.
        /// </summary>
        /// <returns>true if every item was removed; false if any item was not found.</returns>
        public bool RemoveRange(IEnumerable<T> items)
        {
            bool success = true;
            foreach (var item in items)
            {
                success &= Remove(item);
            }
            return success;
        }
    }
}
