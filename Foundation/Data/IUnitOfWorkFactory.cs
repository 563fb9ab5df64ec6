namespace Ralsatra.ApplicationFramework.Foundation.Data
{
    /// <summary>
    /// Produces units of work on the persistence store.
    /// </summary>
    public interface IUnitOfWorkFactory
    {
        /// <summary>
        /// Creates an instance of <see cref="IUnitOfWork"/>.
        /// </summary>
        IUnitOfWork Create();
    }
}
