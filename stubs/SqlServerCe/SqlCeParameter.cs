// Stand-in for SQL Server Compact's SqlCeParameter: a SQLite parameter. NHibernate's SqlServerCeDriver
// looks it up by name and sets its SqlDbType for large objects.
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A parameter of a <see cref="SqlCeCommand"/>.
    /// </summary>
    public class SqlCeParameter : SqliteParameter
    {
        /// <summary>
        /// The SQL Server type of the parameter; SQLite stores the value by its own type.
        /// </summary>
        public SqlDbType SqlDbType { get; set; }
    }
}
