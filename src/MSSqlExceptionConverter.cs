using System;
using System.Data.SqlClient;
using NHibernate.Exceptions;
using Ralsatra.ApplicationFramework.Foundation.Exceptions;
using Ralsatra.ApplicationFramework.Internationalization;
using ErrorMessages = Ralsatra.ApplicationFramework.NH.Persistence.Resources.ErrorMessages;

namespace Ralsatra.ApplicationFramework.NH.Persistence
{
	using NHibernate;

	/// <summary>
	/// Maps SQL Server error numbers to NHibernate or framework exceptions. Any other failure goes
	/// to NHibernate's generic conversion.
	/// </summary>
	public class MSSqlExceptionConverter : ISQLExceptionConverter
	{
		public Exception Convert(AdoExceptionContextInfo adoExceptionContextInfo)
		{
			// Unwraps to the underlying DbException. Anything that is not a SqlException skips the
			// switch.
			var sqlException = ADOExceptionHelper.ExtractDbException(adoExceptionContextInfo.SqlException) as SqlException;
			if (sqlException != null)
			{
				// See http://msdn.microsoft.com/en-us/library/bb399244.aspx for error messsages.
				switch (sqlException.Number)
				{
					// The constraint name is passed as null because it is not read from the error.
					case 547:
						// Since the ConstraintViolationException is not really raised
						//  several info got lost
						return new ConstraintViolationException(adoExceptionContextInfo.Message, sqlException,
							adoExceptionContextInfo.Sql, null);
					// This is reported as stale state so that the stale-state handler in
					// GenericTransaction.Commit turns it into an OptimisticLockException.
					case 3960:
						// Change in entity ignored by update statement (not the specified version) [batch of 1]; actual [0] - expected [1]
						return new StaleObjectStateException(adoExceptionContextInfo.EntityName, adoExceptionContextInfo.EntityId);
					case 4060:
					case 17142:
						// Cannot open database "RGAM" requested by the login. The login failed.
						// The login failed.
						return new PersistenceException(new RalsatraMessage(
							ErrorMessages.MessageKeys.DbConnectionLost_Exception), sqlException);
				}

				// In SQL Server, severity 20 and above are fatal and end the connection, so any
				// such error is reported as a lost connection.
				if (System.Convert.ToInt32(sqlException.Class) >= 20)
				{
					return new PersistenceException(new RalsatraMessage(ErrorMessages.MessageKeys.DbConnectionLost_Exception),
						sqlException);
				}
			}

			// Tells NHibernate (via SQLStateConverter) to use the generic conversion logic provided in the
			// driver-level ISqlExceptionConverter.
			return SQLStateConverter.HandledNonSpecificException(adoExceptionContextInfo.SqlException,
				adoExceptionContextInfo.Message, adoExceptionContextInfo.Sql);
		}
	}
}
