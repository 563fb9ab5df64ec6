/*
 * Checks how SQL Server errors become framework exceptions without a running server. Fabricated
 * SqlExceptions go through the exception converter and through GenericTransaction, whose inner
 * NHibernate transaction is a proxy that throws. The last test points a real helper at a local
 * port with nothing listening, so the connection failure is real. A further test covers the
 * Express helper's missing-query-file message.
 */
using System;
using System.Data.SqlClient;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using NHibernate;
using NHibernate.Exceptions;
using Ralsatra.ApplicationFramework.Foundation.Exceptions;
using Ralsatra.ApplicationFramework.NH.Persistence.Resources;
using Ralsatra.ApplicationFramework.NH.Persistence.Tests.Model;
using Ralsatra.ApplicationFramework.NH.Persistence.Utils;
using Xunit;

namespace Ralsatra.ApplicationFramework.NH.Persistence.Tests
{
    public class SqlServerTests
    {
        [Fact]
        public void ConverterMapsSqlServerErrorsByNumberAndClass()
        {
            var converter = new MSSqlExceptionConverter();
            // Each conversion wraps a fabricated SqlException in a context with fixed message, SQL
            // and entity values.
            Func<int, byte, Exception> convert = (number, errorClass) => converter.Convert(new AdoExceptionContextInfo
            {
                SqlException = SqlExceptions.Create(number, errorClass), Message = "message", Sql = "sql", EntityName = "Order", EntityId = 1
            });

            // The expected mapping is this: 547 gives a constraint violation, and 3960 a
            // stale-object exception. 4060, 17142 and 1205, with classes 11, 14 and 20, each give
            // a PersistenceException with the connection-lost message. 208 falls through to
            // GenericADOException.
            Assert.IsType<ConstraintViolationException>(convert(547, 16));
            Assert.IsType<StaleObjectStateException>(convert(3960, 16));
            foreach (var lost in new[] { convert(4060, 11), convert(17142, 14), convert(1205, 20) })
            {
                Assert.Equal(ErrorMessages.DbConnectionLost_Exception, Assert.IsType<PersistenceException>(lost).Message);
            }
            Assert.IsType<GenericADOException>(convert(208, 16));
        }

        [Fact]
        public void CommitAndRollbackConvertOnlyConnectionErrors()
        {
            // Every case runs once through Commit and once through Rollback.
            foreach (var end in new Action<GenericTransaction>[] { t => t.Commit(), t => t.Rollback() })
            {
                foreach (var lost in new[] { SqlExceptions.Create(4060, 11), SqlExceptions.Create(17142, 14), SqlExceptions.Create(1205, 20) })
                {
                    // Here the same three errors carry the general persistence message, not the
                    // connection-lost one, and keep the original SqlException as the inner
                    // exception.
                    var exception = Assert.Throws<PersistenceException>(() => end(ThrowingTransaction.Create(lost)));
                    Assert.Equal(ErrorMessages.PersistenceError_Exception, exception.Message);
                    Assert.Same(lost, exception.InnerException);
                }
                var other = SqlExceptions.Create(208, 16);
                // Any other SQL error escapes as the very same instance, unwrapped.
                Assert.Same(other, Assert.Throws<SqlException>(() => end(ThrowingTransaction.Create(other))));
            }
        }

        [Fact]
        public void MissingQueryFileRaisesRalsatraException()
        {
            using (var helper = new SqlServerExpressDatabaseHelper("Data Source=localhost;Initial Catalog=Orders", typeof(Order).Assembly))
            {
                var exception = Assert.Throws<RalsatraException>(() => helper.ExecuteQueries("missing.sql"));
                Assert.Equal("File missing.sql not found.", exception.Message);
            }
        }

        [Fact]
        public void RepositoryCallWithoutServerIsConvertedToDbConnectionLost()
        {
            // Binding to port 0 lets the operating system pick a free port. The listener is
            // stopped at once, so that port most likely has nothing listening, and the
            // three-second connect timeout keeps the failure short.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var connectionString = "Data Source=localhost," + port + ";Initial Catalog=Orders;User ID=sa;Password=unused;Connect Timeout=3";

            using (var helper = new SqlServerExpressDatabaseHelper(connectionString, typeof(Order).Assembly))
            using (var unitOfWork = new UnitOfWorkFactory(new ListLogger(), helper.SessionFactory).Create())
            {
                // The first repository call fails while connecting and is expected to report the
                // connection as lost, with the SqlException inside.
                var exception = Assert.Throws<PersistenceException>(() => new OrderRepository(helper.SessionFactory).GetById(1));
                Assert.Equal(ErrorMessages.DbConnectionLost_Exception, exception.Message);
                Assert.IsType<SqlException>(exception.InnerException);

                // StartTransaction on the same unit of work then wraps NHibernate's exception in
                // the general persistence error instead.
                exception = Assert.Throws<PersistenceException>(() => unitOfWork.StartTransaction());
                Assert.Equal(ErrorMessages.PersistenceError_Exception, exception.Message);
                Assert.IsAssignableFrom<HibernateException>(exception.InnerException);
            }
        }

        /// <summary>
        /// An NHibernate transaction whose Commit and Rollback throw the given exception.
        /// </summary>
        public class ThrowingTransaction : DispatchProxy
        {
            /// <summary>
            /// DispatchProxy.Create builds the proxy through its parameterless constructor, so this
            /// field is set only after creation, by casting the returned interface back to the
            /// proxy type.
            /// </summary>
            private Exception exception;

            public static GenericTransaction Create(Exception exception)
            {
                var transaction = DispatchProxy.Create<ITransaction, ThrowingTransaction>();
                ((ThrowingTransaction)(object)transaction).exception = exception;
                return new GenericTransaction(transaction);
            }

            /// <summary>
            /// Rethrows the stored instance, which lets the tests check it with Assert.Same. Every
            /// other member returns null.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                if (targetMethod.Name == "Commit" || targetMethod.Name == "Rollback")
                {
                    throw exception;
                }
                return null;
            }
        }
    }
}
