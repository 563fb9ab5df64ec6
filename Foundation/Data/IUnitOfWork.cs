using System;

namespace Ralsatra.ApplicationFramework.Foundation.Data
{
    /// <summary>
    /// A unit of work on the persistence store; disposing it ends the work.
    /// </summary>
    public interface IUnitOfWork : IDisposable
    {
        /// <summary>
        /// Starts a transaction within this unit of work.
        /// </summary>
        /// <returns>The started transaction.</returns>
        IGenericTransaction StartTransaction();
    }
}
