using System;
using Ralsatra.ApplicationFramework.Foundation.Logging;
using Ralsatra.ApplicationFramework.Internationalization;

namespace Ralsatra.ApplicationFramework.NH.Persistence.Example
{
    /// <summary>
    /// Writes the library's log messages to the console.
    /// </summary>
    public class ConsoleLogger : IRalsatraLoggerFacade
    {
        /// <summary>
        /// Writes the <paramref name="message"/> with its level and category.
        /// </summary>
        public void Log(RalsatraLogLevel level, RalsatraLogCategory category, RalsatraMessage message)
        {
            Console.WriteLine("   [{0}/{1}] {2}", level, category, message);
        }
    }
}
