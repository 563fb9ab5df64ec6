/*
 * Runs an order repository against a database file that TestDatabase recreates for each test. Each
 * piece of work goes through a unit of work from one shared factory, with a transaction started on
 * it. The first test saves, renames and deletes an order, rolling back once and committing once,
 * and reads it back in between. The second test changes the same row through a separate session,
 * so that the first session's commit meets a version conflict.
 */
using System.Linq;
using NHibernate;
using Ralsatra.ApplicationFramework.Foundation.Data;
using Ralsatra.ApplicationFramework.Foundation.Exceptions;
using Ralsatra.ApplicationFramework.NH.Persistence.Resources;
using Ralsatra.ApplicationFramework.NH.Persistence.Tests.Model;
using Xunit;

namespace Ralsatra.ApplicationFramework.NH.Persistence.Tests
{
    public class RepositoryTests
    {
        [Fact]
        public void RepositoryCommitsAndRollsBackOnTheCurrentSession()
        {
            using (var helper = TestDatabase.Create("repository.sdf"))
            {
                // The repository gets only the session factory, not a session, so its calls run
                // against whatever unit of work is open at the time.
                var factory = new UnitOfWorkFactory(new ListLogger(), helper.SessionFactory);
                var repository = new OrderRepository(helper.SessionFactory);
                var order = new Order { Name = "first" };
                // SaveOrUpdate on the new order gives it the Id that every later lookup uses.
                InTransaction(factory, transaction => { repository.SaveOrUpdate(order); transaction.Commit(); });

                order.Name = "renamed";
                // The order is detached once its unit of work has ended, so Update attaches it to
                // the new session and the rename is written at commit.
                InTransaction(factory, transaction => { repository.Update(order); transaction.Commit(); });
                // This delete is rolled back, so the asserts below expect the renamed row to still
                // be there.
                InTransaction(factory, transaction => { repository.Delete(repository.GetById(order.Id)); transaction.Rollback(); });

                using (factory.Create())
                {
                    Assert.Equal("renamed", repository.GetById(order.Id).Name);
                    Assert.Equal(new[] { order.Id }, repository.GetAll().Select(o => o.Id));
                    // ToList runs the LINQ query here, while the unit of work is still open,
                    // before the comparison.
                    Assert.Equal(new[] { order.Id }, repository.GetAllAsLinq().Select(o => o.Id).ToList());
                }

                InTransaction(factory, transaction => { repository.Delete(repository.GetById(order.Id)); transaction.Commit(); });
                using (factory.Create())
                {
                    Assert.Null(repository.GetById(order.Id));
                }
            }
        }

        [Fact]
        public void VersionConflictAtCommitIsAnOptimisticLockException()
        {
            using (var helper = TestDatabase.Create("repository.sdf"))
            {
                var factory = new UnitOfWorkFactory(new ListLogger(), helper.SessionFactory);
                var repository = new OrderRepository(helper.SessionFactory);
                var order = new Order { Name = "first" };
                InTransaction(factory, transaction => { repository.SaveOrUpdate(order); transaction.Commit(); });

                using (var unitOfWork = factory.Create())
                {
                    // This copy is loaded before the other session commits, so it holds the older
                    // version of the row.
                    var mine = repository.GetById(order.Id);
                    // This session is opened directly from the factory rather than through a unit
                    // of work, and committing it moves the row's version on.
                    using (var otherSession = helper.SessionFactory.OpenSession())
                    using (var otherTransaction = otherSession.BeginTransaction())
                    {
                        otherSession.Get<Order>(order.Id).Name = "theirs";
                        otherTransaction.Commit();
                    }
                    mine.Name = "mine";
                    var transaction = unitOfWork.StartTransaction();

                    // Commit is expected to turn NHibernate's stale-object error into an
                    // OptimisticLockException whose message carries the entity's full type name
                    // and id.
                    var exception = Assert.Throws<OptimisticLockException>(() => transaction.Commit());
                    Assert.Equal(string.Format(ErrorMessages.OptimisticLockError_Exception, typeof(Order).FullName, order.Id), exception.Message);
                    Assert.IsType<StaleObjectStateException>(exception.InnerException);
                }
            }
        }

        /// <summary>
        /// Leaves commit or rollback to the work, and disposes the unit of work afterwards even
        /// when the work throws.
        /// </summary>
        private static void InTransaction(UnitOfWorkFactory factory, System.Action<IGenericTransaction> work)
        {
            using (var unitOfWork = factory.Create())
            {
                work(unitOfWork.StartTransaction());
            }
        }
    }
}
