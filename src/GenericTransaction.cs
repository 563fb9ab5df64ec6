/*
 * Wraps an NHibernate transaction so that commit and rollback failures reach callers as the
 * framework's own exceptions. Commit turns a stale-object conflict into an
 * OptimisticLockException. Commit and Rollback both turn a raw SqlException into a
 * PersistenceException when it has one of the listed numbers or a Class of 20 or more. Anything
 * else is rethrown unchanged. Dispose releases the wrapped transaction once.
 */
using System;
using System.Data.SqlClient;
using NHibernate;
using Ralsatra.ApplicationFramework.Foundation.Data;
using Ralsatra.ApplicationFramework.Foundation.Exceptions;
using Ralsatra.ApplicationFramework.Foundation.Utility;
using Ralsatra.ApplicationFramework.Internationalization;
using ErrorMessages = Ralsatra.ApplicationFramework.NH.Persistence.Resources.ErrorMessages;
using RalsatraMessage = Ralsatra.ApplicationFramework.Internationalization.RalsatraMessage;

namespace Ralsatra.ApplicationFramework.NH.Persistence
{
	public class GenericTransaction : IGenericTransaction, IDisposable
	{
		/// <summary>
		/// Set in the constructor and cleared only by Dispose.
		/// </summary>
		private ITransaction m_transaction;
		private bool m_disposed;

		public GenericTransaction(ITransaction transaction)
		{
			// Rejecting null here lets Commit and Rollback use the field without checks.
			if (transaction == null)
				throw new ArgumentNullException("transaction");

			m_transaction = transaction;
		}

		#region IGenericTransaction

		public void Commit()
		{
			try
			{
				m_transaction.Commit();
			}
			catch (StaleObjectStateException exception)
			{
				// Carries the stale entity's name and identifier into the message so the caller
				// can tell which record was out of date.
				var applicationMessage = new RalsatraMessage(ErrorMessages.MessageKeys.OptimisticLockError_Exception, exception.EntityName, exception.Identifier);
				var optimisticLockApplicationException = new OptimisticLockException(applicationMessage, exception);

				throw optimisticLockApplicationException;
			}
			catch (Exception exception)
			{
				// Exceptions that already are, or contain, a PersistenceException skip conversion
				// and are rethrown as they are.
				if (!exception.IsOrContainsExceptionOfType<PersistenceException>())
					// only if we don't have already a converted exception (converted by NHibernate Converter)
				{
					// Only a top-level SqlException is examined; one nested inside another
					// exception falls through to the rethrow.
					var sqlException = exception as SqlException;
					if (sqlException != null)
					{
						// See http://msdn.microsoft.com/en-us/library/bb399244.aspx for error messsages.
						if (sqlException.Number == 4060 || // Cannot open database "RGAM" requested by the login. The login failed.
						    sqlException.Number == 17142 ||
						    Convert.ToInt32(sqlException.Class) >= 20) // The login failed. 
						{
							// Also reached for any error number whose Class is 20 or more; for
							// example, Class 20 with number 50000 converts.
							var applicationMessage = new RalsatraMessage(ErrorMessages.MessageKeys.PersistenceError_Exception);
							var persistenceApplicationException = new PersistenceException(applicationMessage, sqlException);
							throw persistenceApplicationException;
						}
					}
				}

				// A bare throw keeps the original stack trace for every unconverted case.
				throw;
			}
		}

		public void Rollback()
		{
			try
			{
				m_transaction.Rollback();
			}
			catch (Exception exception)
			{
				// Same conversion as in Commit, without the stale-object case.
				if (!exception.IsOrContainsExceptionOfType<PersistenceException>())
					// only if we don't have already a converted exception (converted by NHibernate Converter)
				{
					var sqlException = exception as SqlException;
					if (sqlException != null)
					{
						// See http://msdn.microsoft.com/en-us/library/bb399244.aspx for error messsages.
						if (sqlException.Number == 4060 || // Cannot open database "RGAM" requested by the login. The login failed.
						    sqlException.Number == 17142 ||
						    Convert.ToInt32(sqlException.Class) >= 20) // The login failed. 
						{
							var applicationMessage = new RalsatraMessage(ErrorMessages.MessageKeys.PersistenceError_Exception);
							var persistenceApplicationException = new PersistenceException(applicationMessage, sqlException);
							throw persistenceApplicationException;
						}
					}
				}

				throw;
			}
		}

		#endregion IGenericTransaction

		#region IDisposable

		public void Dispose()
		{
			Dispose(true);
			// Once disposed explicitly, the finalizer has nothing left to do.
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (!m_disposed)
			{
				// The finalizer passes false, so the wrapped transaction is disposed only through
				// an explicit Dispose call.
				if (disposing)
				{
					if (m_transaction != null)
					{
						m_transaction.Dispose();
						m_transaction = null;
					}
				}

				// Set on both paths, so repeated Dispose calls do nothing.
				m_disposed = true;
			}
		}

		~GenericTransaction()
		{
			Dispose(false);
		}

		#endregion IDisposable
	}
}
