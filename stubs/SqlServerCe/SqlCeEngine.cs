// Stand-in for SQL Server Compact's SqlCeEngine: creates the database file, an empty SQLite file.
using System.IO;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Creates SQL Server Compact database files.
    /// </summary>
    public class SqlCeEngine : IDisposable
    {
        private readonly string connectionString;

        /// <summary>
        /// Initializes a new instance for the database that the <paramref name="connectionString"/> names.
        /// </summary>
        public SqlCeEngine(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Creates the empty database file; fails with an <see cref="IOException"/> when the file already exists.
        /// </summary>
        public void CreateDatabase()
        {
            // SQLite takes an empty file as an empty database.
            using (new FileStream(new SqlCeConnectionStringBuilder(connectionString).FilePath, FileMode.CreateNew))
            {
            }
        }

        /// <summary>
        /// Releases the engine; it holds nothing open.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
