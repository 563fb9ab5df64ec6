using Ralsatra.ApplicationFramework.Internationalization;

namespace Ralsatra.ApplicationFramework.Foundation.Logging
{
    /// <summary>
    /// The framework's logger; the application hands in its implementation.
    /// </summary>
    public interface IRalsatraLoggerFacade
    {
        /// <summary>
        /// Logs the <paramref name="message"/> at the given <paramref name="level"/> and <paramref name="category"/>.
        /// </summary>
        void Log(RalsatraLogLevel level, RalsatraLogCategory category, RalsatraMessage message);
    }
}
