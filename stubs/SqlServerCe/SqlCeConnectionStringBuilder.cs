// Stand-in for SQL Server Compact's SqlCeConnectionStringBuilder: reads the Data Source of a SQL CE
// connection string and resolves it to the database file, which is a SQLite file.
using System.Data.Common;
using System.IO;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Reads the parts of a SQL Server Compact connection string.
    /// </summary>
    public class SqlCeConnectionStringBuilder : DbConnectionStringBuilder
    {
        private const string DataDirectoryToken = "|DataDirectory|";

        /// <summary>
        /// Initializes a new instance from the <paramref name="connectionString"/>.
        /// </summary>
        public SqlCeConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>
        /// The database file as the connection string names it.
        /// </summary>
        public string DataSource
        {
            get
            {
                object value;
                return TryGetValue("Data Source", out value) ? (string)value : string.Empty;
            }
        }

        /// <summary>
        /// The database file, with "|DataDirectory|" replaced by the AppDomain's "DataDirectory" data, else
        /// the base directory; one backslash after the token is skipped.
        /// </summary>
        internal string FilePath
        {
            get
            {
                var dataSource = DataSource.Trim();
                if (!dataSource.StartsWith(DataDirectoryToken, StringComparison.OrdinalIgnoreCase))
                {
                    return dataSource;
                }
                var dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
                if (string.IsNullOrEmpty(dataDirectory))
                {
                    dataDirectory = AppDomain.CurrentDomain.BaseDirectory;
                }
                var relativePath = dataSource.Substring(DataDirectoryToken.Length);
                return Path.Combine(dataDirectory, relativePath.StartsWith("\\") ? relativePath.Substring(1) : relativePath);
            }
        }
    }
}
