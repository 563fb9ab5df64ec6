using System;
using Ralsatra.ApplicationFramework.Internationalization;

namespace Ralsatra.ApplicationFramework.Foundation.Exceptions
{
    /// <summary>
    /// The base of the framework's exceptions; its message is the text of a <see cref="RalsatraMessage"/>.
    /// </summary>
    public class RalsatraException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RalsatraException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public RalsatraException(RalsatraMessage message)
            : base(message.ToString())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RalsatraException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this one.</param>
        public RalsatraException(RalsatraMessage message, Exception innerException)
            : base(message.ToString(), innerException)
        {
        }
    }
}
