namespace Ralsatra.ApplicationFramework.Foundation.Logging
{
    /// <summary>
    /// The level of a log message.
    /// </summary>
    public enum RalsatraLogLevel
    {
        /// <summary>
        /// Details for debugging.
        /// </summary>
        Debug
    }
}
