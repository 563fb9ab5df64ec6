using System;
using Ralsatra.ApplicationFramework.Foundation.Data;
using NHibernate;
using Ralsatra.ApplicationFramework.NH.Persistence.Resources;
using Ralsatra.ApplicationFramework.Internationalization;
using Ralsatra.ApplicationFramework.Foundation.Exceptions;

namespace Ralsatra.ApplicationFramework.NH.Persistence
{
    /// <summary>
    /// Implementation of a unit of work that leverages NHibernate to manage the session.
    /// </summary>
    public sealed class UnitOfWork : IUnitOfWork, ISessionOwner
    {
        private readonly UnitOfWorkFactory unitOfWorkFactory;
        private GenericTransaction transaction;

        private ISession session;

        /// <summary>
        /// Returns null after Dispose clears the session.
        /// </summary>
        internal ISession GetSession() { return this.session; }

        private void SetSession(ISession value) { this.session = value; }

        /// <summary>
        /// Constructs a new instance that leverages the passed <paramref name="unitOfWorkFactory"/>.
        /// </summary>
        /// <param name="unitOfWorkFactory">The unit of work factory that shall be used.</param>
        /// <param name="session">The NHibernate Session</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="unitOfWorkFactory"/> is null or <paramref name="session"/> is null.</exception> 
        public UnitOfWork(UnitOfWorkFactory unitOfWorkFactory, ISession session)
        {
            if (unitOfWorkFactory == null)
            {
                throw new ArgumentNullException("unitOfWorkFactory");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            this.unitOfWorkFactory = unitOfWorkFactory;
            SetSession(session);
        }

        #region ISessionOwner Members

        ISession ISessionOwner.ManagedSession
        {
            get { return GetSession(); }
        }

        #endregion

        /// <summary>
        /// <see cref="IUnitOfWork.StartTransaction"/>
        /// </summary>
        public IGenericTransaction StartTransaction()
        {
            try
            {
                // Nested transactions are refused, so a second StartTransaction before the first
                // ends throws.
                if (GetSession().Transaction.IsActive)
                    throw new InvalidOperationException(TechnicalMessages.UnitOfWork_NestingNHibernateTransactionsNotSupportedException);

                // Holds the latest transaction only, so Dispose can release it.
                transaction = new GenericTransaction(GetSession().BeginTransaction());
                return transaction;
            }
            catch (HibernateException e)
            {
                // NHibernate failures are wrapped in the framework's PersistenceException; the
                // InvalidOperationException above is not caught and passes through unwrapped.
                var message = new RalsatraMessage(Ralsatra.ApplicationFramework.NH.Persistence.Resources.ErrorMessages.MessageKeys.PersistenceError_Exception);
                throw new PersistenceException(message, e);
            }
        }

        /// <summary>
        /// Releases all allocated resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The finalizer is skipped once cleanup has run.
            GC.SuppressFinalize(this);
        }

        private bool _IsDisposed;

        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (!_IsDisposed)
            {
                // Managed objects are touched only on an explicit Dispose, because they may
                // already be collected when the finalizer runs.
                if (disposing)
                {
                    if (transaction != null)
                    {
                        // The transaction is disposed before the factory is told the unit of work
                        // is closed, so it is never left open past close.
                        transaction.Dispose();
                        transaction = null;
                    }

                    unitOfWorkFactory.CloseUnitOfWork(this);

                    session = null;
                }

                _IsDisposed = true;
            }
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~UnitOfWork()
        {
            // Here the finalizer only sets the disposed flag; it never disposes the transaction or
            // closes the unit of work.
            Dispose(false);
        }
    }
}
