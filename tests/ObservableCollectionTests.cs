/*
 * Checks that the persistent collections NHibernate loads for an order are the framework's
 * observable bag and list, that their AddRange raises change events with the collection itself as
 * sender, and how RemoveRange reports items it cannot find. Each database test stores an order in
 * one session and reads it back in another.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using NHibernate;
using Ralsatra.ApplicationFramework.Foundation.Utility.Collections;
using Ralsatra.ApplicationFramework.NH.Persistence.Tests.Model;
using Xunit;

namespace Ralsatra.ApplicationFramework.NH.Persistence.Tests
{
    public class ObservableCollectionTests
    {
        [Fact]
        public void LoadedListAndBagRaiseEventsAsThemselves()
        {
            using (var helper = TestDatabase.Create("observable.sdf"))
            {
                var id = SaveOrder(helper, "first line", "first note");

                using (var session = helper.SessionFactory.OpenSession())
                {
                    var order = session.Get<Order>(id);
                    // The loaded Lines is the persistent bag type and Notes the persistent list
                    // type, not the RalsatraObservableList the order was built with.
                    var bag = Assert.IsType<RalsatraPersistentObservableBag<OrderLine>>(order.Lines);
                    var list = Assert.IsType<RalsatraPersistentObservableList<string>>(order.Notes);
                    // Both collections are loaded before any event handler is attached.
                    NHibernateUtil.Initialize(bag);
                    NHibernateUtil.Initialize(list);

                    AssertRaisesAsItself(bag, () => bag.AddRange(new[] { new OrderLine(), new OrderLine() }));
                    AssertRaisesAsItself(list, () => list.AddRange(new[] { "second note", "third note" }));
                    // One stored line plus two added gives 3.
                    Assert.Equal(3, bag.Count);
                    // The list keeps insertion order, so the added notes follow the stored one.
                    Assert.Equal(new[] { "first note", "second note", "third note" }, list);
                }
            }
        }

        [Fact]
        public void RemoveRangeIsFalseWhenAnItemIsMissing()
        {
            using (var helper = TestDatabase.Create("observable.sdf"))
            {
                var id = SaveOrder(helper, "line", "note");

                using (var session = helper.SessionFactory.OpenSession())
                {
                    var order = session.Get<Order>(id);
                    var line = order.Lines[0];
                    var bag = (IRalsatraObservableList<OrderLine>)order.Lines;
                    var list = (IRalsatraObservableList<string>)order.Notes;

                    // The stored line is removed while the new OrderLine is not found, so the
                    // result is false, yet the bag still ends empty.
                    Assert.False(bag.RemoveRange(new[] { line, new OrderLine() }));
                    Assert.False(list.RemoveRange(new[] { "note", "missing" }));
                    Assert.Empty(bag);
                    Assert.Empty(list);
                }
            }

            // For the plain list, "a" is removed and "missing" is not, giving false; removing "b"
            // then succeeds and gives true.
            var observableList = new RalsatraObservableList<string>(new List<string> { "a", "b" });
            Assert.False(observableList.RemoveRange(new[] { "a", "missing" }));
            Assert.True(observableList.RemoveRange(new[] { "b" }));
        }

        /// <summary>
        /// Stores an order with one line and one note in its own committed session and returns the
        /// id assigned on save.
        /// </summary>
        private static int SaveOrder(Utils.SqlServerCeDatabaseHelper helper, string lineName, string note)
        {
            using (var session = helper.SessionFactory.OpenSession())
            using (var transaction = session.BeginTransaction())
            {
                var order = new Order { Name = "order" };
                order.Lines.Add(new OrderLine { Name = lineName });
                order.Notes.Add(note);
                session.Save(order);
                transaction.Commit();
                return order.Id;
            }
        }

        private static void AssertRaisesAsItself<T>(IRalsatraObservableList<T> collection, System.Action change)
        {
            var collectionSenders = new List<object>();
            var propertySenders = new List<object>();
            NotifyCollectionChangedEventHandler onCollectionChanged = (sender, e) => collectionSenders.Add(sender);
            PropertyChangedEventHandler onPropertyChanged = (sender, e) => propertySenders.Add(sender);
            collection.CollectionChanged += onCollectionChanged;
            collection.PropertyChanged += onPropertyChanged;

            change();

            // AddRange adds one item at a time, so two items give exactly two collection events,
            // each sent by the collection itself.
            Assert.Equal(new object[] { collection, collection }, collectionSenders);
            Assert.NotEmpty(propertySenders);
            Assert.All(propertySenders, sender => Assert.Same(collection, sender));
        }
    }
}
