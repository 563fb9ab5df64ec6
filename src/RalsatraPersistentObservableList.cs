using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using NHibernate;
using NHibernate.Collection.Generic;
using NHibernate.Engine;
using NHibernate.Persister.Collection;
using Ralsatra.ApplicationFramework.Foundation.Utility.Collections;

namespace Ralsatra.ApplicationFramework.NH.Persistence
{
    /// <summary>Represents a persistable observable collection that 
    /// keeps track of its elements' indices, 
    /// preserves element order, and 
    /// provides change notifications.</summary>
    /// <remarks>Supports ADD, REMDOVE, MOVE, and REFRESH events.</remarks>
    [Serializable]
    [SuppressMessage("Microsoft.Naming", "CA1710", Justification = "AB: The ending List is intended.")]
    public class RalsatraPersistentObservableList<T> : 
                PersistentGenericList<T>,
                IRalsatraObservableList<T>
    {
        /// <summary>
        /// Not serialized, so listeners are lost on serialization and must subscribe again
        /// afterwards.
        /// </summary>
        [field:NonSerialized()] private NotifyCollectionChangedEventHandler collectionChanged;
        [field:NonSerialized()] private PropertyChangedEventHandler propertyChanged;

        /// <summary>Constructor used by NHibernate when PersistentBag is constructed.</summary>
        [SuppressMessage("Microsoft.Naming", "CA1704", Justification = "AB: The naming is based on NH's naming scheme.")]
        public RalsatraPersistentObservableList(ISessionImplementor sessionImplementor) : base(sessionImplementor)
        {
        }

        /// <summary>Constructor used by application to make copy of given IList</summary>
        [SuppressMessage("Microsoft.Naming", "CA1704", Justification = "AB: The naming is based on NH's naming scheme.")]
        public RalsatraPersistentObservableList(ISessionImplementor sessionImplementor, IList<T> collection) : base(sessionImplementor, collection)
        {
            // Forwards notifications from the supplied list when it raises them; this list
            // re-raises them as the sender.
            SubscribeToChangedEvents(collection);
        }

        /// <summary>
        /// Called by NHibernate before elements are loaded into the list.
        /// </summary>
        public override void BeforeInitialize(ICollectionPersister persister, int anticipatedSize)
        {
            base.BeforeInitialize(persister, anticipatedSize);
            // The backing list only exists after the base call, so subscribing must follow it.
            SubscribeToChangedEvents(WrappedList);
        }

        /// <summary>
        /// A backing list that implements neither interface leaves this list silent.
        /// </summary>
        private void SubscribeToChangedEvents(IList<T> wrappedCollection)
        {
            var wrappedPropertyChangedCollection = wrappedCollection as INotifyPropertyChanged;
            if (wrappedPropertyChangedCollection != null)
            {
                wrappedPropertyChangedCollection.PropertyChanged += OnPropertyChanged;
            }

            var wrappedObservableCollection = wrappedCollection as INotifyCollectionChanged;
            if (wrappedObservableCollection != null)
            {
                wrappedObservableCollection.CollectionChanged += OnCollectionChanged;
            }
        }

        #region IRalsatraObservableList<T> Members
        /// <summary>
        /// Adds the elements of the specified collection to the end of the <see cref="RalsatraPersistentObservableList"/>.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            // One Add per item, so observers may get one notification per element.
            foreach (var item in items)
            {
                this.Add(item);
            }
        }

        /// <summary>
        /// Removes the speficied items from the 
        /// <see cref="RalsatraPersistentObservableList"/>.
        /// </summary>
        /// <returns>
        /// true if item is successfully removed; 
        /// otherwise, false. This method also returns false if 
        /// item is not found in the original collection.
        /// </returns>
        public bool RemoveRange(IEnumerable<T> items)
        {
            // Stays true only while every item is found and removed.
            bool success = true;
            foreach (var item in items)
            {
                // Calls the Remove below, which returns false for an item not in the list.
                success &= Remove(item);
            }
            return success;
        }

        /// <summary>
        /// The Contains check lets a missing item return false without calling the base removal.
        /// </summary>
        public bool Remove(T item)
        {
            if (this.Contains(item))
            {
                base.Remove(item);
                return true;
            }
            return false;
        }
        #endregion
  
        /// <summary>Occurs when there are changes to the Collection.</summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            // Retry loop so concurrent subscriptions do not overwrite each other.
            add { NotifyCollectionChangedEventHandler handler = this.collectionChanged;
                NotifyCollectionChangedEventHandler ralsatraChangedEventHandler;
                do
                {
                    ralsatraChangedEventHandler = handler;
                    NotifyCollectionChangedEventHandler newRalsatraChangedEventHandler = (NotifyCollectionChangedEventHandler)Delegate.Combine(ralsatraChangedEventHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.collectionChanged, newRalsatraChangedEventHandler, ralsatraChangedEventHandler);
                } while (handler != ralsatraChangedEventHandler);}
            // Unsubscribe with the same compare-and-swap retry as add.
            remove { NotifyCollectionChangedEventHandler handler = this.collectionChanged;
                NotifyCollectionChangedEventHandler ralsatraChangedEventHandler;
                do
                {
                    ralsatraChangedEventHandler = handler;
                    NotifyCollectionChangedEventHandler newRalsatraChangedEventHandler = (NotifyCollectionChangedEventHandler)Delegate.Remove(ralsatraChangedEventHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.collectionChanged, newRalsatraChangedEventHandler, ralsatraChangedEventHandler);
                } while (handler != ralsatraChangedEventHandler);}
        }

        /// <summary>
        /// This will raise the CollectionChanged event. 
        /// </summary>
        protected void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // A local snapshot of the delegate avoids a null call if it is cleared concurrently.
            NotifyCollectionChangedEventHandler handler = this.collectionChanged;
            if (handler != null) { handler(this, args); }
        }

        /// <summary>
        /// Notifies listeners of dynamic changes, such as when an item is added and removed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Lock-free subscribe matching the CollectionChanged accessors.
            add { PropertyChangedEventHandler handler = this.propertyChanged;
                PropertyChangedEventHandler ralsatraChangedEventHandler;
                do
                {
                    ralsatraChangedEventHandler = handler;
                    PropertyChangedEventHandler newRalsatraChangedEventHandler = (PropertyChangedEventHandler)Delegate.Combine(ralsatraChangedEventHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, newRalsatraChangedEventHandler, ralsatraChangedEventHandler);
                } while (handler != ralsatraChangedEventHandler);}
            remove { PropertyChangedEventHandler handler = this.propertyChanged;
                PropertyChangedEventHandler ralsatraChangedEventHandler;
                do
                {
                    ralsatraChangedEventHandler = handler;
                    PropertyChangedEventHandler newRalsatraChangedEventHandler = (PropertyChangedEventHandler)Delegate.Remove(ralsatraChangedEventHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, newRalsatraChangedEventHandler, ralsatraChangedEventHandler);
                } while (handler != ralsatraChangedEventHandler);}
        }

        /// <summary>
        /// This will raise the PropertyChanged event. 
        /// </summary>
        protected void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Snapshot before the null check so a concurrent removal cannot break the call.
            PropertyChangedEventHandler handler = this.propertyChanged;
            if (handler != null) { handler(this, args); }
        }
    }
}
