namespace Ralsatra.ApplicationFramework.Foundation.Logging
{
    /// <summary>
    /// The category of a log message.
    /// </summary>
    public enum RalsatraLogCategory
    {
        /// <summary>
        /// Messages about performance, such as resource usage.
        /// </summary>
        Performance
    }
}
