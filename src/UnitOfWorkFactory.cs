#region Using Directives

using System;
using System.Collections.Generic;
using System.Threading;
using NHibernate;
using NHibernate.Context;
using Ralsatra.ApplicationFramework.Foundation.Data;
using Ralsatra.ApplicationFramework.Foundation.Logging;
using Ralsatra.ApplicationFramework.Internationalization;
using Ralsatra.ApplicationFramework.NH.Persistence.Resources;
using MessageKeys = Ralsatra.ApplicationFramework.NH.Persistence.Resources.TechnicalMessages.MessageKeys;

#endregion

namespace Ralsatra.ApplicationFramework.NH.Persistence
{
    #region Class: UnitOfWorkFactory

    /// <summary>
    /// Provides an abstraction for a strategy to produce a persistence unit of work.
    /// </summary>
    public class UnitOfWorkFactory : IUnitOfWorkFactory, ISessionLifetimeObserver
    {

        #region Fields

        private readonly IRalsatraLoggerFacade logger;
        private readonly ISessionFactory sessionFactory;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitOfWorkFactory"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="sessionFactory">The session factory.</param>
        public UnitOfWorkFactory(IRalsatraLoggerFacade logger, ISessionFactory sessionFactory)
        {
            this.logger = logger;
            this.sessionFactory = sessionFactory;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Creates an instance of <see cref="IUnitOfWork"/>.
        /// </summary>
        /// <returns></returns>
        public IUnitOfWork Create()
        {
            // NHibernate 2.1 has a bad idea regarding concurrency of current session context.
            // Therfore this section must be guarded against concurrent access.
            lock (sessionCounts) // MUTEX
            {
                // When the current session context already has a session bound, the new unit of
                // work shares it and only its count goes up. A second session is never opened
                // while one is bound.
                if (CurrentSessionContext.HasBind(sessionFactory))
                {
                    var currentSession = sessionFactory.GetCurrentSession();

                    // Increment count:
                    sessionCounts[currentSession]++;

                    logger.Log(RalsatraLogLevel.Debug, RalsatraLogCategory.Performance, new RalsatraMessage(MessageKeys.UnitOfWork_Count, currentSession, sessionCounts[currentSession]));
                    return new UnitOfWork(this, currentSession);
                }

                // No session is bound, so one is opened, bound as the current session and given a
                // count of 1. The first matching CloseUnitOfWork then brings the count to zero.
                var newSession = sessionFactory.OpenSession();
                CurrentSessionContext.Bind(newSession);
                sessionCounts.Add(newSession, 1);
                // SessionOpened is raised only when a session is newly opened, not when an
                // existing one is shared. SessionTerminated in CloseUnitOfWork is its counterpart.
                SessionOpened?.Invoke(this, new SessionLifetimeEventArgs(newSession));
                logger.Log(RalsatraLogLevel.Debug, RalsatraLogCategory.Performance,
                    new RalsatraMessage(MessageKeys.UnitOfWork_Count, newSession, sessionCounts[newSession]));

                var message = new RalsatraMessage(MessageKeys.BindSession_LogMessage, Thread.CurrentThread.ManagedThreadId);
                logger.Log(RalsatraLogLevel.Debug, RalsatraLogCategory.Performance, message);

                return new UnitOfWork(this, newSession);
            }
        }

        /// <summary>
        /// Each UnitOfWork returned by Create is closed here once, and the session is disposed only
        /// when its last unit of work closes. Example: three Create calls under one bound session
        /// give a count of 3, and the third close drops it to 0 and disposes the session.
        /// </summary>
        internal void CloseUnitOfWork(UnitOfWork unitOfWork)
        {
            if (unitOfWork == null)
            {
                throw new ArgumentNullException("unitOfWork");
            }

            if (unitOfWork.GetSession() == null)
            {
                throw new ArgumentException(TechnicalMessages.SessionCannotBeNull_Assertion, "unitOfWork");
            }
            // NHibernate 2.1 has a bad idea regarding concurrency of current session context.
            // Therfore this section must be guarded against concurrent access.
            lock (sessionCounts) // MUTEX
            {
                // The session must still have an entry in sessionCounts. Indexing a session that
                // was already removed throws KeyNotFoundException.
                NHibernate.ISession session = unitOfWork.GetSession();

                // Decrement count:
                sessionCounts[session]--;
                logger.Log(RalsatraLogLevel.Debug, RalsatraLogCategory.Performance, new RalsatraMessage(MessageKeys.UnitOfWork_Count, session, sessionCounts[session]));

                // If count is zero remove from collection, and finally close the session:
                if (sessionCounts[session] <= 0)
                {
                    // The entry is removed before the session is disposed, so the dictionary never
                    // holds a disposed session.
                    sessionCounts.Remove(session);
                    // A session that was already closed elsewhere is unbound and raises
                    // SessionTerminated like an open one; only its log message differs.
                    if (session.IsOpen)
                    {
                        var message = new RalsatraMessage(MessageKeys.UnbindSession_LogMessage, Thread.CurrentThread.ManagedThreadId);
                        logger.Log(RalsatraLogLevel.Debug, RalsatraLogCategory.Performance, message);
                    }
                    else
                    {
                        var message = new RalsatraMessage(MessageKeys.UnbindSession_SessionAlreadyClosed_LogMessage, Thread.CurrentThread.ManagedThreadId);
                        logger.Log(RalsatraLogLevel.Debug, RalsatraLogCategory.Performance, message);
                    }
                    CurrentSessionContext.Unbind(sessionFactory);
                    SessionTerminated?.Invoke(this, new SessionLifetimeEventArgs(session));
                    session.Dispose();
                }
            }
        }

        #endregion


        #region Fields

        /// <summary>
        /// This is static, so the counts are shared by every factory instance and every thread.
        /// Both Create and CloseUnitOfWork lock on it.
        /// </summary>
        private static readonly Dictionary<ISession, int> sessionCounts = new Dictionary<ISession, int>();

        #endregion


        #region Events

        /// <summary>
        /// Is raised when a session, created from any factory instance, is opened.
        /// </summary>
        public event EventHandler<SessionLifetimeEventArgs> SessionOpened;

        /// <summary>
        /// Is raised when a session, created from any factory instance, is closed.
        /// </summary>
        public event EventHandler<SessionLifetimeEventArgs> SessionTerminated;

        #endregion

    }

    #endregion

}
