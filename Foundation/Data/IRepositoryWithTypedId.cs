using System.Linq;

namespace Ralsatra.ApplicationFramework.Foundation.Data
{
    /// <summary>
    /// A repository of entities of type <typeparamref name="TEntity"/> whose identifier is a <typeparamref name="TId"/>.
    /// </summary>
    /// <typeparam name="TEntity">The type of the entities.</typeparam>
    /// <typeparam name="TId">The type of the entities' identifier.</typeparam>
    public interface IRepositoryWithTypedId<TEntity, TId>
    {
        /// <summary>
        /// Returns the entity with the given <paramref name="id"/>, or null when there is none.
        /// </summary>
        TEntity GetById(TId id);

        /// <summary>
        /// Returns all entities.
        /// </summary>
        IQueryable<TEntity> GetAll();

        /// <summary>
        /// Returns all entities as a query that runs in the persistence store.
        /// </summary>
        IQueryable<TEntity> GetAllAsLinq();

        /// <summary>
        /// Saves a new entity or updates an existing one.
        /// </summary>
        void SaveOrUpdate(TEntity entity);

        /// <summary>
        /// Updates an existing entity.
        /// </summary>
        void Update(TEntity entity);

        /// <summary>
        /// Deletes an entity.
        /// </summary>
        void Delete(TEntity entity);
    }
}
