using System;

namespace Ralsatra.ApplicationFramework.Foundation.Utility
{
    /// <summary>
    /// Extension methods for <see cref="Exception"/>.
    /// </summary>
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Determines whether the <paramref name="exception"/>, or one of its inner exceptions, is a <typeparamref name="T"/>.
        /// </summary>
        public static bool IsOrContainsExceptionOfType<T>(this Exception exception) where T : Exception
        {
            for (var current = exception; current != null; current = current.InnerException)
            {
                if (current is T)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
