// Stand-in for SQL Server Compact's SqlCeCommand: a SQLite command. NHibernate's SqlServerCeDriver
// creates it by name.
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A command on a SQL Server Compact database.
    /// </summary>
    public class SqlCeCommand : SqliteCommand
    {
        /// <summary>
        /// Creates a <see cref="SqlCeParameter"/>.
        /// </summary>
        public override SqliteParameter CreateParameter()
        {
            return new SqlCeParameter();
        }
    }
}
