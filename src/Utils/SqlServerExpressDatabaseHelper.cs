/*
 * Creates, drops and fills a SQL Server database and builds NHibernate session factories and
 * schemas for it, all from one connection string. Construction supplies either a ready NHibernate
 * configuration or a mapping assembly. GetDefaultConfiguration prefers the configuration, and
 * otherwise builds one from the default NHibernate settings plus the assembly's mappings.
 * Database-level work goes through SMO Server objects from GetServer, and server and database
 * names are re-parsed from the connection string on each access.
 */
using System;
using Microsoft.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Tool.hbm2ddl;
using Ralsatra.ApplicationFramework.Foundation.Exceptions;
using Ralsatra.ApplicationFramework.Internationalization;
using Ralsatra.ApplicationFramework.NH.Persistence.Resources;
using Configuration = NHibernate.Cfg.Configuration;

namespace Ralsatra.ApplicationFramework.NH.Persistence.Utils
{
    public class SqlServerExpressDatabaseHelper : DatabaseHelperBase
    {
        private readonly string _connectionString;
        private readonly Assembly _mappingAssembly;
        private readonly Configuration _configuration;

        public SqlServerExpressDatabaseHelper(string connectionString, Assembly mappingAssembly)
            : this(connectionString, mappingAssembly, null)
        {
        }

        public SqlServerExpressDatabaseHelper(string connectionString, Configuration configuration)
            : this(connectionString, null, configuration)
        {
        }

        /// <summary>
        /// Exactly one of mappingAssembly and configuration is non-null when reached through the
        /// public constructors.
        /// </summary>
        protected SqlServerExpressDatabaseHelper(string connectionString, Assembly mappingAssembly,
            Configuration configuration)
        {
            this._connectionString = connectionString;
            this._mappingAssembly = mappingAssembly;
            this._configuration = configuration;
        }

        public override string ConnectionString
        {
            get { return this._connectionString; }
        }

        /// <summary>
        /// A supplied configuration is returned as the same object, so later SetProperty calls
        /// change the caller's instance. With neither a configuration nor an assembly, every caller
        /// fails here with InvalidOperationException.
        /// </summary>
        private Configuration GetDefaultConfiguration()
        {
            if (this._configuration != null)
            {
                return this._configuration;
            }

            if (this._mappingAssembly == null)
            {
                throw new InvalidOperationException();
            }

            // Configure() loads the default NHibernate settings first, so the SetProperty calls
            // below override any matching values from there.
            Configuration configuration = new Configuration().Configure();
            configuration.SetProperty("connection.driver_class", "NHibernate.Driver.SqlClientDriver");
            configuration.SetProperty("dialect", "NHibernate.Dialect.MsSql2012Dialect");
            configuration.SetProperty("proxyfactory.factory_class", "NHibernate.Bytecode.DefaultProxyFactoryFactory");
            configuration.SetProperty("connection.connection_string", this.ConnectionString);
            configuration.SetProperty("hbm2ddl.keywords", "none");
            configuration.SetProperty("use_proxy_validator", "true");
            configuration.SetProperty("adonet.batch_size", "10");
            configuration.AddAssembly(this._mappingAssembly);

            return configuration;
        }

        protected override ISessionFactory CreateSessionFactory()
        {
            Configuration configuration = this.GetDefaultConfiguration();
            // Reapplied because a caller-supplied configuration may carry another connection
            // string.
            configuration.SetProperty("connection.connection_string", this.ConnectionString);

            return configuration.BuildSessionFactory();
        }

        public override void BuildSchema()
        {
            Configuration configuration = this.GetDefaultConfiguration();
            configuration.SetProperty("connection.connection_string", this.ConnectionString);
            // This setting stays on a caller-supplied configuration, so it is still present when
            // CreateSessionFactory later uses the same object.
            configuration.SetProperty("hbm2ddl.auto", "create");

            // The first argument keeps the DDL script off standard output, and the second runs it
            // against the database.
            new SchemaExport(configuration).Create(false, true);
        }

        /// <summary>
        /// For example, "Data Source=.\SQLEXPRESS;Initial Catalog=App" yields ".\SQLEXPRESS" here
        /// and "App" from DatabaseName.
        /// </summary>
        private string ServerName
        {
            get
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(this.ConnectionString);
                return (string) builder["Data Source"];
            }
        }

        private string DatabaseName
        {
            get
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(this.ConnectionString);
                return (string) builder["Initial Catalog"];
            }
        }

        /// <summary>
        /// Does nothing if the database does not exist. KillDatabase closes open connections before
        /// dropping it, and the one-second pause runs only after a drop.
        /// </summary>
        public override void DeleteDatabase()
        {
            Server server = GetServer();
            if (server.Databases.Contains(this.DatabaseName))
            {
                server.KillDatabase(this.DatabaseName);
                Thread.Sleep(1000);
            }
        }

        public override void CreateDatabase()
        {
            this.CreateDatabase(this.DatabaseName);
        }

        /// <summary>
        /// Does nothing for an existing name, so repeated calls are harmless. AutoClose is turned
        /// off so the database stays open between connections.
        /// </summary>
        public void CreateDatabase(string databaseName)
        {
            Server server = GetServer();
            if (!server.Databases.Contains(databaseName))
            {
                Database database = new Database(server, databaseName);
                database.AutoClose = false;
                database.Create();
            }
        }

        private Server GetServer()
        {
            // A connection string with integrated security connects with only the server name,
            // otherwise with its user ID and password.
            if (new SqlConnectionStringBuilder(this.ConnectionString).IntegratedSecurity)
            {
                return new Server(this.ServerName);
            }

            else
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(this.ConnectionString);
                ServerConnection serverConnection = new ServerConnection(this.ServerName, builder.UserID, builder.Password);
                return new Server(serverConnection);
            }
        }

        public override void ExecuteQueries(Stream queryStream)
        {
            string queryTexts;
            // Disposing the reader also disposes queryStream, so the caller cannot reuse it
            // afterwards.
            using (StreamReader streamReader = new StreamReader(queryStream))
            {
                queryTexts = streamReader.ReadToEnd();
            }

            using (SqlConnection sqlConnection = new SqlConnection(this._connectionString))
            {
                Server server = new Server(new ServerConnection(sqlConnection));
                // The whole text goes to SMO in one call; ServerConnection.ExecuteNonQuery splits
                // it on GO separators into batches.
                server.ConnectionContext.ExecuteNonQuery(queryTexts);
            }
        }

        public override void ExecuteQueries(string queryFilePathName)
        {
            if (!File.Exists(queryFilePathName))
            {
                // The path fills the {0} placeholder of the Persistence_FileNotFound message.
                var message = new RalsatraMessage(ErrorMessages.MessageKeys.Persistence_FileNotFound, queryFilePathName);
                throw new RalsatraException(message);
            }

            using (FileStream queryFileStream = new FileStream(queryFilePathName, FileMode.Open, FileAccess.Read))
            {
                this.ExecuteQueries(queryFileStream);
            }
        }
    }
}
