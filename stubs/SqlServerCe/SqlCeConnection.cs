// Stand-in for SQL Server Compact's SqlCeConnection: a SQLite connection to the file that the SQL CE
// connection string names. NHibernate's SqlServerCeDriver creates it by name.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A connection to a SQL Server Compact database file.
    /// </summary>
    public class SqlCeConnection : SqliteConnection
    {
        /// <summary>
        /// Initializes a new instance without a connection string.
        /// </summary>
        public SqlCeConnection()
        {
        }

        /// <summary>
        /// Initializes a new instance for the database that the <paramref name="connectionString"/> names.
        /// </summary>
        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>
        /// Takes a SQL CE connection string and passes on only its Data Source, with pooling off so that
        /// a deleted file is really gone.
        /// </summary>
        public override string ConnectionString
        {
            get { return base.ConnectionString; }
            set
            {
                var builder = new SqliteConnectionStringBuilder
                {
                    DataSource = new SqlCeConnectionStringBuilder(value).FilePath,
                    Pooling = false
                };
                base.ConnectionString = builder.ToString();
            }
        }

        /// <summary>
        /// Answers the "DataTypes" collection, which SQLite's provider lacks, with SQLite's type names.
        /// </summary>
        public override DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            if (!string.Equals(collectionName, DbMetaDataCollectionNames.DataTypes, StringComparison.OrdinalIgnoreCase))
            {
                return base.GetSchema(collectionName, restrictionValues);
            }
            var dataTypes = new DataTable(DbMetaDataCollectionNames.DataTypes);
            dataTypes.Columns.Add(DbMetaDataColumnNames.TypeName);
            foreach (var typeName in new[] { "INTEGER", "REAL", "TEXT", "BLOB", "NUMERIC" })
            {
                dataTypes.Rows.Add(typeName);
            }
            return dataTypes;
        }
    }
}
