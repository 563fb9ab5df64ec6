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
    /// <summary>An implementation of the NHibernate IObservableCollection interface which is optimized for small sets and duplicate additions.
    /// Indices and element ordering are not preserved.</summary>
    /// <remarks>Supports ADD, REMDOVE, MOVE, and REFRESH events.</remarks>
    [Serializable]
    [SuppressMessage("Microsoft.Naming", "CA1710", Justification = "The ending Bag is intended.")]
    public class RalsatraPersistentObservableBag<T> : 
                PersistentGenericBag<T>, 
                IRalsatraObservableList<T>
    {
        /// <summary>
        /// Handler fields are not serialized, so subscribers are never carried across serialization
        /// and a deserialized bag starts with no listeners.
        /// </summary>
        [field:NonSerialized()] private NotifyCollectionChangedEventHandler collectionChanged;
        [field:NonSerialized()] private PropertyChangedEventHandler propertyChanged;

        /// <summary>Constructor used by NHibernate when PersistentBag is constructed.</summary>
        [SuppressMessage("Microsoft.Naming", "CA1704", Justification = "The naming is based on NH's naming scheme.")]
        public RalsatraPersistentObservableBag(ISessionImplementor sessionImplementor) : base(sessionImplementor)
        {
        }

        /// <summary>Constructor used by application to make copy of given IList</summary>
        [SuppressMessage("Microsoft.Naming", "CA1704", Justification = "The naming is based on NH's naming scheme.")]
        public RalsatraPersistentObservableBag(ISessionImplementor sessionImplementor, IList<T> collection) : base(sessionImplementor, collection)
        {
            // Relays change events from the wrapped list, so a list that already raises
            // notifications is re-raised with this bag as sender.
            SubscribeToChangedEvents(collection);
        }

        /// <summary>
        /// NHibernate calls this before it loads elements from the database.
        /// </summary>
        public override void BeforeInitialize(ICollectionPersister persister, int anticipatedSize)
        {
            base.BeforeInitialize(persister, anticipatedSize);
            // Subscription must come after the base call, because the base call sets up the
            // internal bag that is then subscribed to.
            SubscribeToChangedEvents(this.InternalBag);
        }


        /// <summary>
        /// Only lists that implement the notification interfaces are hooked; a plain list adds no
        /// handlers and raises nothing through this bag.
        /// </summary>
        private void SubscribeToChangedEvents(IEnumerable<T> wrappedCollection)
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
        /// Adds the elements of the specified collection to the end of the <see cref="RalsatraPersistentObservableBag"/>.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            // Each item goes through Add on its own, so a wrapped observable list raises one event
            // per item rather than one for the whole range.
            foreach (var item in items)
            {
                this.Add(item);
            }
        }

        /// <summary>
        /// Removes the speficied items from the 
        /// <see cref="RalsatraPersistentObservableBag"/>.
        /// </summary>
        /// <returns>
        /// true if item is successfully removed; 
        /// otherwise, false. This method also returns false if 
        /// item is not found in the original collection.
        /// </returns>
        public bool RemoveRange(IEnumerable<T> items)
        {
            // Items not present are skipped without error, but make the result false.
            bool success = true;
            foreach (var item in items)
            {
                success &= this.Remove(item);
            }
            return success;
        }
        #endregion
  
        /// <summary>Occurs when there are changes to the Collection.</summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            // Lock-free subscribe: combine with the current delegate and retry if another thread
            // changed the field between the read and the swap.
            add { NotifyCollectionChangedEventHandler handler = this.collectionChanged;
                NotifyCollectionChangedEventHandler ralsatraChangedEventHandler;
                do
                {
                    ralsatraChangedEventHandler = handler;
                    NotifyCollectionChangedEventHandler newRalsatraChangedEventHandler = (NotifyCollectionChangedEventHandler)Delegate.Combine(ralsatraChangedEventHandler, value);
                    // CompareExchange returns the prior value, and the loop ends only when that
                    // value is the one the new delegate was built from.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.collectionChanged, newRalsatraChangedEventHandler, ralsatraChangedEventHandler);
                } while (handler != ralsatraChangedEventHandler);}
            // Same retry pattern as add, so a concurrent add or remove is never lost.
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
            // Copying the field to a local first means a handler removed on another thread cannot
            // turn it null between the check and the call.
            NotifyCollectionChangedEventHandler handler = this.collectionChanged;
            // The bag is passed as sender instead of the wrapped list, so listeners see this
            // object.
            if (handler != null) { handler(this, args); }
        }

        /// <summary>
        /// Notifies listeners of dynamic changes, such as when an item is added and removed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Same compare-and-swap subscribe loop as CollectionChanged.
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
            // Local copy guards against a concurrent unsubscribe setting the field to null.
            PropertyChangedEventHandler handler = this.propertyChanged;
            if (handler != null) { handler(this, args); }
        }
    }
}
