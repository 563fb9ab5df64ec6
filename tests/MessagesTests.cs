/*
 * Checks that an exception built from a message key carries the key's resource text with its
 * argument filled in.
 */
using Ralsatra.ApplicationFramework.Foundation.Exceptions;
using Ralsatra.ApplicationFramework.Internationalization;
using Ralsatra.ApplicationFramework.NH.Persistence.Resources;
using Xunit;

namespace Ralsatra.ApplicationFramework.NH.Persistence.Tests
{
    public class MessagesTests
    {
        [Fact]
        public void ExceptionCarriesTheFormattedResourceText()
        {
            var exception = new RalsatraException(new RalsatraMessage(ErrorMessages.MessageKeys.Persistence_FileNotFound, "queries.sql"));

            // The expected text depends on the resource in the current UI culture.
            Assert.Equal("File queries.sql not found.", exception.Message);
        }
    }
}
