/*
 * Collects the formatted text of each Debug message so tests can check what the library logs.
 */
using System.Collections.Generic;
using Ralsatra.ApplicationFramework.Foundation.Logging;
using Ralsatra.ApplicationFramework.Internationalization;

namespace Ralsatra.ApplicationFramework.NH.Persistence.Tests
{
    /// <summary>
    /// Keeps the texts of the messages logged at Debug.
    /// </summary>
    internal class ListLogger : IRalsatraLoggerFacade
    {
        public List<string> DebugLines { get; } = new List<string>();

        public void Log(RalsatraLogLevel level, RalsatraLogCategory category, RalsatraMessage message)
        {
            // Messages at any other level are dropped.
            if (level == RalsatraLogLevel.Debug)
            {
                // The text is resolved and formatted at logging time, in the current UI culture.
                DebugLines.Add(message.ToString());
            }
        }
    }
}
