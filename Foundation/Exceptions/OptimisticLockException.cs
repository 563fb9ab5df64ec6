using System;
using Ralsatra.ApplicationFramework.Internationalization;

namespace Ralsatra.ApplicationFramework.Foundation.Exceptions
{
    /// <summary>
    /// Raised when an entity was changed by another user after it was loaded.
    /// </summary>
    public class OptimisticLockException : PersistenceException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OptimisticLockException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this one.</param>
        public OptimisticLockException(RalsatraMessage message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
