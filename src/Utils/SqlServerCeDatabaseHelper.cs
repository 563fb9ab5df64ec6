#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using NHibernate.Cfg;
using NHibernate.Driver;
using NHibernate.Tool.hbm2ddl;
using Ralsatra.ApplicationFramework.Foundation.Exceptions;
using Ralsatra.ApplicationFramework.Internationalization;
using MessageKeys = Ralsatra.ApplicationFramework.NH.Persistence.Resources.ErrorMessages.MessageKeys;

#endregion

namespace Ralsatra.ApplicationFramework.NH.Persistence.Utils
{
    #region Class: SqlServerCeDatabaseHelper

    /// <summary>
    /// A <see cref="DatabaseHelperBase"/> derived helper class
    /// that concentrates on maintaining SqlServer Ce databases for testing purposes.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ce", Justification = "Spelling is correct.")]
    public class SqlServerCeDatabaseHelper : DatabaseHelperBase
    {

        #region Fields

        private readonly string connectionString;
        private readonly List<Assembly> mappingAssemblies;
        private readonly Configuration baselineConfiguration;
        private readonly bool showSqlOutput;

        #endregion


        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlServerCeDatabaseHelper"/> class.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="mappingAssemblies">The mapping assembly list.</param>
        public SqlServerCeDatabaseHelper(string connectionString, IEnumerable<Assembly> mappingAssemblies)
        {
            // The assemblies are copied into a private list, so later changes to the caller's
            // sequence are not seen.
            this.mappingAssemblies = new List<Assembly>();
            this.connectionString = connectionString;
            foreach (var mappingAssembly in mappingAssemblies)
            {
                this.mappingAssemblies.Add(mappingAssembly);
            }
            baselineConfiguration = null;
            showSqlOutput = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlServerCeDatabaseHelper"/> class.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="mappingAssembly">The mapping assembly.</param>
        public SqlServerCeDatabaseHelper(string connectionString, Assembly mappingAssembly)
            : this(connectionString, mappingAssembly, null, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlServerCeDatabaseHelper"/> class.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="mappingAssembly">The mapping assembly.</param>
        /// <param name="showSqlOutput">Indicates whether to enable the NHibernate show_sql ouput.</param>
        public SqlServerCeDatabaseHelper(string connectionString, Assembly mappingAssembly, bool showSqlOutput)
            : this(connectionString, mappingAssembly, null, showSqlOutput)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlServerCeDatabaseHelper"/> class.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="baselineConfiguration">The default configuration</param>
        public SqlServerCeDatabaseHelper(string connectionString, Configuration baselineConfiguration)
            : this(connectionString, null, baselineConfiguration, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlServerCeDatabaseHelper"/> class.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="baselineConfiguration">The default configuration</param>
        /// <param name="showSqlOutput">Indicates whether to enable the NHibernate show_sql ouput.</param>
        public SqlServerCeDatabaseHelper(string connectionString, Configuration baselineConfiguration, bool showSqlOutput)
            : this(connectionString, null, baselineConfiguration, showSqlOutput)
        {
        }

        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="SqlServerCeDatabaseHelper"/> class.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="mappingAssembly">The mapping assembly.</param>
        /// <param name="showSqlOutput">Indicates whether to enable the NHibernate show_sql ouput.</param>
        /// <param name="baselineConfiguration">The default configuration</param>
        protected SqlServerCeDatabaseHelper(string connectionString, Assembly mappingAssembly, Configuration baselineConfiguration, bool showSqlOutput)
        {
            mappingAssemblies = new List<Assembly>();
            this.connectionString = connectionString;
            mappingAssemblies.Add(mappingAssembly);
            this.baselineConfiguration = baselineConfiguration;
            this.showSqlOutput = showSqlOutput;
        }
        private string GetDatabaseFilePath()
        {
            // With "Data Source=|DataDirectory|\test.sdf", DataSource is
            // "|DataDirectory|\test.sdf", which ReplaceDataDirectory turns into a full path.
            var builder = new SqlCeConnectionStringBuilder(connectionString);
            return ReplaceDataDirectory(builder.DataSource);
        }

        #region Properties

        /// <summary>
        /// Gets a string literal of the connection string for instance administration.
        /// </summary>
        /// <value>
        /// The connection string.
        /// </value>
        public override string ConnectionString
        {
            get { return connectionString; }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Creates a session factory for the current database.
        /// </summary>
        /// <returns>An instance of a <see cref="ISessionFactory"/> interface.</returns>
        protected override NHibernate.ISessionFactory CreateSessionFactory()
        {
            var configuration = GetDefaultConfiguration();
            // The connection string is set again here because a baseline configuration is returned
            // as given and may hold a different one.
            configuration.SetProperty("connection.connection_string", ConnectionString);

            return configuration.BuildSessionFactory();
        }

        /// <summary>
        /// Builds the schema of the current database.
        /// </summary>
        public override void BuildSchema()
        {
            var configuration = GetDefaultConfiguration();
            configuration.SetProperty("connection.connection_string", ConnectionString);
            // Auto-quote makes the schema export quote table and column names that are SQL
            // keywords.
            configuration.SetProperty("hbm2ddl.keywords", "auto-quote");
            var schemaExport = new SchemaExport(configuration);
            // Create(false, true) does not echo the DDL script to the console but does execute it
            // against the database.
            schemaExport.Create(false, true);
        }

        private Configuration GetDefaultConfiguration()
        {
            // A baseline configuration is returned as is, not copied. Properties set on it by
            // callers stay on it, and the mapping assemblies are not added to it.
            if (baselineConfiguration != null)
            {
                return baselineConfiguration;
            }

            var configuration = new Configuration();
            configuration
                .SetProperty("connection.provider", "NHibernate.Connection.DriverConnectionProvider")
                .SetProperty("connection.driver_class", typeof(SqlServerCeDriver).AssemblyQualifiedName)
                .SetProperty("dialect", "NHibernate.Dialect.MsSqlCeDialect")
                .SetProperty("connection.isolation", IsolationLevel.ReadCommitted.ToString("D"))
                .SetProperty("connection.connection_string", ConnectionString)
                .SetProperty("proxyfactory.factory_class", "NHibernate.Bytecode.DefaultProxyFactoryFactory")
                .SetProperty("query.substitutions", "spaceinstr @instr res_usage.space")
                .SetProperty("current_session_context_class", "thread_static")
                .SetProperty("show_sql", showSqlOutput ? "true" : "false");

            configuration.SetProperty("cache.use_query_cache", "true");

            foreach (var mappingAssembly in mappingAssemblies)
            {
                configuration.AddAssembly(mappingAssembly);
            }

            return configuration;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Deletes the database.
        /// </summary>
        public override void DeleteDatabase()
        {
            // A missing file is not an error, so ReCreateDb also works when no database exists
            // yet.
            if (File.Exists(GetDatabaseFilePath()))
            {
                File.Delete(GetDatabaseFilePath());
            }
        }

        /// <summary>
        /// Creates an empty SQL CE database file using the default settings
        /// </summary>
        public override void CreateDatabase()
        {
            // SqlCeEngine.CreateDatabase fails if the file already exists, which is why ReCreateDb
            // deletes the database first.
            using (var sqlCeEngine = new SqlCeEngine(ConnectionString))
            {
                sqlCeEngine.CreateDatabase();
            }
        }

        /// <summary>
        /// Executes the queries.
        /// </summary>
        /// <param name="queryStream">The query stream.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:ReviewSqlQueriesForSecurityVulnerabilities", Justification = "Intentionally building query with string.")]
        public override void ExecuteQueries(Stream queryStream)
        {
            string query;
            // Disposing the reader also closes the caller's stream, so the stream cannot be read
            // again after this call.
            using (var streamReader = new StreamReader(queryStream))
            {
                query = streamReader.ReadToEnd();
            }
            using (var connection = new SqlCeConnection(ConnectionString))
            {
                connection.Open();
                // Each batch between "GO" lines is sent as a command text of its own.
                foreach (var batch in Regex.Split(query, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    if (batch.Trim().Length == 0)
                    {
                        continue;
                    }
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = batch;
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Executes queries in a given file path
        /// </summary>
        /// <param name="queryFilePathName">Name of the query file path.</param>
        public override void ExecuteQueries(string queryFilePathName)
        {
            // The check runs first so a missing file raises an RalsatraException with
            // Persistence_FileNotFound instead of the exception FileStream would throw.
            if (!File.Exists(queryFilePathName))
            {
                var message = new RalsatraMessage(MessageKeys.Persistence_FileNotFound, queryFilePathName);
                throw new RalsatraException(message);
            }
            using (var queryFileStream = new FileStream(queryFilePathName, FileMode.Open, FileAccess.Read))
            {
                ExecuteQueries(queryFileStream);
            }
        }

        private static string ReplaceDataDirectory(string inputString)
        {
            // Return an empty string if the parameter has zero length and is not null.
            var trimmed = inputString.Trim();
            // Only values starting with |DataDirectory| (case ignored) are resolved, and any other
            // value is returned trimmed.
            if (string.IsNullOrEmpty(trimmed) || !trimmed.StartsWith("|DataDirectory|", StringComparison.OrdinalIgnoreCase))
            {
                return trimmed;
            }
            // Check for the current application domain directory path and if the return string is not empty combine it to the string.
            var dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
            // The base directory is looked up in this order: the AppDomain "DataDirectory" data,
            // then BaseDirectory, then the current directory.
            if (string.IsNullOrEmpty(dataDirectory))
            {
                dataDirectory = AppDomain.CurrentDomain.BaseDirectory ?? System.Environment.CurrentDirectory;
            }
            //Fallback: Use an empty string.
            if (string.IsNullOrEmpty(dataDirectory))
            {
                dataDirectory = string.Empty;
            }
            var prefixLength = "|DataDirectory|".Length;
            // One backslash after the token is skipped, because Path.Combine would treat
            // "\db\test.sdf" as rooted and drop the directory. Only a backslash is skipped, not a
            // forward slash.
            if (trimmed.Length > "|DataDirectory|".Length && '\\' == trimmed["|DataDirectory|".Length])
            {
                prefixLength++;
            }
            // Example: with a directory of "C:\app", "|DataDirectory|\db\test.sdf" becomes
            // "C:\app\db\test.sdf".
            return Path.Combine(dataDirectory, trimmed.Substring(prefixLength));
        }

        #endregion

    }

    #endregion

}
