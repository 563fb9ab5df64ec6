using System;
using Ralsatra.ApplicationFramework.Internationalization;

namespace Ralsatra.ApplicationFramework.Foundation.Exceptions
{
    /// <summary>
    /// Raised when the persistence store fails.
    /// </summary>
    public class PersistenceException : RalsatraException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PersistenceException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this one.</param>
        public PersistenceException(RalsatraMessage message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
