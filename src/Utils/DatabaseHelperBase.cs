#region Using Directives

using System;
using System.IO;
using NHibernate;

#endregion

namespace Ralsatra.ApplicationFramework.NH.Persistence.Utils
{
    #region Class: DatabaseHelperBase

    /// <summary>
    /// This base class provides methods for recreating a unit of work database.
    /// </summary>
    public abstract class DatabaseHelperBase : IDatabaseHelper, IDisposable
    {

        #region Fields

        private ISessionFactory sessionFactory = null;
        private bool disposed = false;

        #endregion


        #region Construction and Destruction

        /// <summary>
        /// Releases unmanaged resources.
        /// </summary>
        /// <filterpriority>2</filterpriority>
        public void Dispose()
        {
            // Finalization is suppressed because the session factory has already been released.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged resources.
        /// </summary>
        /// <param name="disposing">If disposing equals true, all resources will be disposed</param>
        private void Dispose(bool disposing)
        {
            // Dispose may be called more than once, and this flag makes every later call do
            // nothing.
            if (!disposed)
            {
                // When called from the finalizer, disposing is false and the session factory is
                // not touched, since it may already have been finalized.
                if (disposing)
                {
                    if (sessionFactory != null)
                    {
                        sessionFactory.Dispose();
                    }
                    sessionFactory = null;
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Release unmanaged resources
        /// </summary>
        ~DatabaseHelperBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseHelperBase"/> class.
        /// </summary>
        protected DatabaseHelperBase()
        {
        }

        #endregion


        #region Methods

        /// <summary>
        /// Drops the current database and creates a new, empty database with the same name.
        /// </summary>
        public void ReCreateDb()
        {
            // The order matters. The old database must be gone before CreateDatabase makes a new
            // one, and BuildSchema needs that new, empty database.
            DeleteDatabase();
            CreateDatabase();
            BuildSchema();
        }

        /// <summary>
        /// Creates the database.
        /// </summary>
        public abstract void CreateDatabase();

        /// <summary>
        /// Deletes the database.
        /// </summary>
        public abstract void DeleteDatabase();

        /// <summary>
        /// Builds the schema of the current database.
        /// </summary>
        public abstract void BuildSchema();

        /// <summary>
        /// Creates a session factory for the current database.
        /// </summary>
        /// <returns>An instance of a <see cref="ISessionFactory"/> interface.</returns>
        protected abstract ISessionFactory CreateSessionFactory();

        #endregion


        #region Properties

        /// <summary>
        /// Returns a valid session factory for this helper instance.
        /// </summary>
        public ISessionFactory SessionFactory
        {
            // The factory is created lazily on first access and then cached. After Dispose the
            // field is null, so the next access builds a new factory.
            get { return sessionFactory ?? (sessionFactory = CreateSessionFactory()); }
        }

        /// <summary>
        /// Gets a string literal of the connection string for instance administration.
        /// </summary>
        /// <value>
        /// The connection string.
        /// </value>
        public abstract string ConnectionString { get; }

        #endregion


        #region Methods

        /// <summary>
        /// Executes the queries.
        /// </summary>
        /// <param name="queryStream">The query stream.</param>
        public abstract void ExecuteQueries(Stream queryStream);

        /// <summary>
        /// Executes the queries.
        /// </summary>
        /// <param name="queryFilePathName">Path name of the query file.</param>
        public abstract void ExecuteQueries(string queryFilePathName);

        #endregion

    }

    #endregion

}
