using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using NHibernate;
using NHibernate.Linq;
using Ralsatra.ApplicationFramework.Foundation.Data;

namespace Ralsatra.ApplicationFramework.NH.Persistence
{
    /// <summary>
    /// Base class for all repositories that leverage NHibernate to access the persistence store.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This class assumes that the "Current Session" concept is supported by NHibernate session factory.
    /// </para><para>
    /// It further assumes that the current NHibernate session is created with eager flushing.
    /// </para>
    /// </remarks>
    /// <typeparam name="TEntity">The base type of entities managed/persisted by this repository.</typeparam>
    /// <see cref="RepositoryBase{TEntity,TId}"/>
    public abstract class RepositoryBase <TEntity, TId>
                : IRepositoryWithTypedId<TEntity, TId> where TEntity : class
    {
        /// <summary>
        /// Sessions are never held here; each access asks the factory for the current one.
        /// </summary>
        private readonly ISessionFactory sessionFactory;

        /// <summary>
        /// Constructs a new instance that leverages the passed 'sessionFactory'.
        /// </summary>
        /// <param name="sessionFactory">The NHibernate session factory that shall be used.</param>
        protected RepositoryBase (ISessionFactory sessionFactory)
        {
            if (sessionFactory == null)
            {
                // Fails at construction, so Session can assume a factory exists.
                throw new ArgumentNullException("sessionFactory");
            }
            this.sessionFactory = sessionFactory;
        }

        /// <summary>
        /// Returns the current NHibernate Session. Primarily meant for descendant repositories.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1065", Justification = "AB: In this case it is required to throw an exception in a property. The property is only exposed as a protected member.")]
        protected ISession Session 
        {
            // GetCurrentSession throws when no session is bound to the current context, so every
            // repository call needs an open session first.
            get { return sessionFactory.GetCurrentSession(); }
        }

        /// <summary>
        /// <see cref="IRepositoryWithTypedId{TEntity, TId}.GetById"/>
        /// </summary>
        public TEntity GetById(TId id)
        {
            // Get returns null when no row has this id.
            return this.Session.Get<TEntity>(id);
        }

        /// <summary>
        /// <see cref="IRepository.GetAll"/>
        /// </summary>
        public IQueryable<TEntity> GetAll()
        {
            // This loads every row into memory at once, and the query then runs over that
            // in-memory list, not the database.
            return this.Session.CreateCriteria<TEntity>().List<TEntity>().AsQueryable();
        }

        /// <summary>
        /// <see cref="IRepository.GetAllAsLinq"/>
        /// </summary>
        public IQueryable<TEntity> GetAllAsLinq()
        {
            // This query is deferred and runs in the database only when enumerated, and it needs
            // the session to still be open then.
            return this.Session.Query<TEntity>();
        }

        /// <summary>
        /// <see cref="IRepository.SaveOrUpdate"/>
        /// </summary>
        public void SaveOrUpdate(TEntity entity)
        {
            // Saves a transient entity or updates a detached one, depending on its identifier.
            this.Session.SaveOrUpdate(entity);
        }

        /// <summary>
        /// <see cref="IRepository.Update"/>
        /// </summary>
        public void Update(TEntity entity)
        {
            this.Session.Update(entity);
        }


        /// <summary>
        /// <see cref="IRepository.Delete"/>
        /// </summary>
        public void Delete(TEntity entity)
        {
            this.Session.Delete(entity);
        }
    }
}
