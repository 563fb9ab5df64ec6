/*
 * Tests the SQL Server Compact helper: running a query file split into GO batches, recreating a
 * file whose Data Source has a leading space, a missing query file, creating over an existing
 * file, and turning on SQL output.
 */
using System.IO;
using System.Linq;
using NHibernate.Linq;
using Ralsatra.ApplicationFramework.Foundation.Exceptions;
using Ralsatra.ApplicationFramework.NH.Persistence.Tests.Model;
using Ralsatra.ApplicationFramework.NH.Persistence.Utils;
using Xunit;

namespace Ralsatra.ApplicationFramework.NH.Persistence.Tests
{
    public class SqlServerCeDatabaseHelperTests
    {
        [Fact]
        public void ReCreatedDatabaseTakesEachGoBatchOfAQueryFile()
        {
            var queryFile = Path.GetTempFileName();
            // One separator is written GO and the other go, and both inserts are expected to land,
            // so the split has to ignore case.
            File.WriteAllText(queryFile, "insert into Products (Id, Name) values (1, 'Bolt')\nGO\ninsert into Products (Id, Name) values (2, 'Nut')\ngo\n");
            using (var helper = TestDatabase.Create("ce.sdf"))
            {
                helper.ExecuteQueries(queryFile);

                using (var session = helper.SessionFactory.OpenSession())
                {
                    Assert.Equal(new[] { "Bolt", "Nut" }, session.Query<Product>().OrderBy(p => p.Id).Select(p => p.Name).ToList());
                }
            }
        }

        [Fact]
        public void ReCreateDbDeletesTheFileOfAPaddedDataDirectoryPath()
        {
            // The quoted Data Source starts with a space before |DataDirectory|, and the second
            // ReCreateDb meets the file made by the first; the test passes when neither call
            // throws.
            using (var helper = new SqlServerCeDatabaseHelper("Data Source=\" |DataDirectory|\\padded.sdf\"", typeof(Order).Assembly))
            {
                helper.ReCreateDb();
                helper.ReCreateDb();
            }
        }

        [Fact]
        public void MissingQueryFileRaisesRalsatraException()
        {
            using (var helper = TestDatabase.Create("ce.sdf"))
            {
                var exception = Assert.Throws<RalsatraException>(() => helper.ExecuteQueries("missing.sql"));
                // The message repeats the path exactly as it was passed in.
                Assert.Equal("File missing.sql not found.", exception.Message);
            }
        }

        [Fact]
        public void CreateDatabaseFailsWhenTheFileExists()
        {
            using (var helper = TestDatabase.Create("ce.sdf"))
            {
                // TestDatabase.Create has already made the file, so creating it again is expected
                // to throw IOException.
                Assert.Throws<IOException>(() => helper.CreateDatabase());
            }
        }

        [Fact]
        public void ShowSqlOutputKeepsTheCurrentSessionContext()
        {
            // With SQL output on, a unit of work must still bind a session that the factory
            // returns as current.
            using (var helper = TestDatabase.Create("ce.sdf", true))
            using (new UnitOfWorkFactory(new ListLogger(), helper.SessionFactory).Create())
            {
                Assert.NotNull(helper.SessionFactory.GetCurrentSession());
            }
        }
    }
}
