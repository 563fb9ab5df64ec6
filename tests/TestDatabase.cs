using Ralsatra.ApplicationFramework.NH.Persistence.Tests.Model;
using Ralsatra.ApplicationFramework.NH.Persistence.Utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ralsatra.ApplicationFramework.NH.Persistence.Tests
{
    /// <summary>
    /// A SQL Server Compact database (on the stand-in) with the test model's schema, in the test's output folder.
    /// </summary>
    internal static class TestDatabase
    {
        public static SqlServerCeDatabaseHelper Create(string fileName, bool showSqlOutput = false)
        {
            var helper = new SqlServerCeDatabaseHelper(@"Data Source=|DataDirectory|\" + fileName, typeof(Order).Assembly, showSqlOutput);
            helper.ReCreateDb();
            return helper;
        }
    }
}
