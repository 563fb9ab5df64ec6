/*
 * Checks that JoinCriteriaHelper loads the joined paths of an order in the query itself, so they
 * stay readable after the session has closed, and that an empty path is rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using Ralsatra.ApplicationFramework.NH.Persistence.Tests.Model;
using Xunit;

namespace Ralsatra.ApplicationFramework.NH.Persistence.Tests
{
    public class EagerLoadingTests
    {
        [Fact]
        public void JoinedPathsAreLoadedBeforeTheSessionCloses()
        {
            using (var helper = TestDatabase.Create("eager.sdf"))
            {
                using (var session = helper.SessionFactory.OpenSession())
                using (var transaction = session.BeginTransaction())
                {
                    var order = new Order { Name = "order" };
                    order.Lines.Add(new OrderLine { Name = "a", Product = new Product { Name = "bolt" } });
                    order.Lines.Add(new OrderLine { Name = "b", Product = new Product { Name = "nut" } });
                    session.Save(order);
                    transaction.Commit();
                }

                IList<Order> orders;
                using (var session = helper.SessionFactory.OpenSession())
                {
                    // "Lines/Product" reaches each line's product through the Lines path, so both
                    // levels come back from this one query.
                    orders = new JoinCriteriaHelper<Order>().AddPath("Lines").AddPath("Lines/Product")
                        .CreateExecutableCriteria(session).List<Order>();
                }

                var loaded = Assert.Single(orders);
                // The session is closed by now, so an initialized bag shows the lines came from
                // the join and not from a later lazy load.
                Assert.True(NHibernateUtil.IsInitialized(loaded.Lines));
                // The names are sorted because the bag keeps no order.
                Assert.Equal(new[] { "bolt", "nut" }, loaded.Lines.Select(l => l.Product.Name).OrderBy(n => n));
            }
        }

        [Fact]
        public void EmptyPathIsRefused()
        {
            // AddPath accepts the empty path; the refusal comes only when the criteria are built.
            var helper = new JoinCriteriaHelper<Order>().AddPath("");

            Assert.Throws<InvalidOperationException>(() => helper.CreateDetachedCriteria());
        }
    }
}
