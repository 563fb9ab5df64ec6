/*
 * Checks that units of work from one factory share a single bound session by counting them. Only
 * the last dispose closes and unbinds that session, raises SessionTerminated and writes the unbind
 * log line. The tests also cover a session closed outside a unit of work and a second transaction
 * started on the same unit.
 */
using System;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Context;
using Ralsatra.ApplicationFramework.NH.Persistence.Resources;
using Xunit;

namespace Ralsatra.ApplicationFramework.NH.Persistence.Tests
{
    public class UnitOfWorkTests
    {
        [Fact]
        public void UnitsOfWorkShareTheBoundSessionUntilTheLastIsDisposed()
        {
            using (var helper = TestDatabase.Create("uow.sdf"))
            {
                var logger = new ListLogger();
                var factory = new UnitOfWorkFactory(logger, helper.SessionFactory);
                var opened = new List<ISession>();
                var terminated = new List<ISession>();
                // The handlers collect the session from each event, so the test can check that it
                // opened once and ended once.
                factory.SessionOpened += (sender, e) => opened.Add(e.Session);
                factory.SessionTerminated += (sender, e) => terminated.Add(e.Session);

                var first = factory.Create();
                var second = factory.Create();
                // ISessionOwner exposes the session that a unit of work holds.
                var session = ((ISessionOwner)first).ManagedSession;

                Assert.Same(session, ((ISessionOwner)second).ManagedSession);
                Assert.Same(session, helper.SessionFactory.GetCurrentSession());
                Assert.Equal(new[] { session }, opened);
                Assert.Contains(string.Format(TechnicalMessages.BindSession_LogMessage, Environment.CurrentManagedThreadId), logger.DebugLines);
                // After the second Create, the debug log is expected to show the session with a
                // count of 2.
                Assert.Contains(string.Format(TechnicalMessages.UnitOfWork_Count, session, 2), logger.DebugLines);

                // Disposing a unit of work that is not the last one leaves the session open and
                // raises no event.
                second.Dispose();
                Assert.True(session.IsOpen);
                Assert.Empty(terminated);

                // The last dispose closes the session, raises one termination and leaves nothing
                // bound to the factory.
                first.Dispose();
                Assert.False(session.IsOpen);
                Assert.Equal(new[] { session }, terminated);
                Assert.False(CurrentSessionContext.HasBind(helper.SessionFactory));
                Assert.Contains(string.Format(TechnicalMessages.UnbindSession_LogMessage, Environment.CurrentManagedThreadId), logger.DebugLines);
            }
        }

        [Fact]
        public void SessionClosedElsewhereIsUnboundByTheLastDispose()
        {
            using (var helper = TestDatabase.Create("uow.sdf"))
            {
                var logger = new ListLogger();
                var factory = new UnitOfWorkFactory(logger, helper.SessionFactory);
                var terminated = 0;
                factory.SessionTerminated += (sender, e) => terminated++;

                var unitOfWork = factory.Create();
                ((ISessionOwner)unitOfWork).ManagedSession.Close();
                unitOfWork.Dispose();

                Assert.Equal(1, terminated);
                Assert.Contains(string.Format(TechnicalMessages.UnbindSession_SessionAlreadyClosed_LogMessage, Environment.CurrentManagedThreadId), logger.DebugLines);
                using (var next = factory.Create())
                {
                    Assert.True(((ISessionOwner)next).ManagedSession.IsOpen);
                }
            }
        }

        [Fact]
        public void NestedTransactionIsRefused()
        {
            using (var helper = TestDatabase.Create("uow.sdf"))
            using (var unitOfWork = new UnitOfWorkFactory(new ListLogger(), helper.SessionFactory).Create())
            {
                // The first transaction is left open, so a second StartTransaction on the same
                // unit is refused with InvalidOperationException.
                unitOfWork.StartTransaction();

                var exception = Assert.Throws<InvalidOperationException>(() => unitOfWork.StartTransaction());
                Assert.Equal(TechnicalMessages.UnitOfWork_NestingNHibernateTransactionsNotSupportedException, exception.Message);
            }
        }
    }
}
