namespace Ralsatra.ApplicationFramework.Foundation.Data
{
    /// <summary>
    /// A transaction of the persistence store.
    /// </summary>
    public interface IGenericTransaction
    {
        /// <summary>
        /// Stores the work done in the transaction.
        /// </summary>
        void Commit();

        /// <summary>
        /// Undoes the work done in the transaction.
        /// </summary>
        void Rollback();
    }
}
