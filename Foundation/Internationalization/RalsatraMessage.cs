using System.Globalization;

namespace Ralsatra.ApplicationFramework.Internationalization
{
    /// <summary>
    /// A localized message: the text of a <see cref="MessageKey"/>, formatted with the message's arguments.
    /// </summary>
    public class RalsatraMessage
    {
        #region Fields

        private readonly MessageKey messageKey;
        private readonly object[] arguments;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RalsatraMessage"/> class.
        /// </summary>
        /// <param name="messageKey">The key of the message's text.</param>
        /// <param name="arguments">The arguments the text is formatted with.</param>
        public RalsatraMessage(MessageKey messageKey, params object[] arguments)
        {
            this.messageKey = messageKey;
            this.arguments = arguments;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the key's resource string, formatted with the arguments when there are any.
        /// </summary>
        public override string ToString()
        {
            var text = messageKey.ResourceManager.GetString(messageKey.Name, CultureInfo.CurrentUICulture);
            // A text that holds {0} is returned as it is when no argument is given.
            if (arguments == null || arguments.Length == 0)
            {
                return text;
            }
            return string.Format(CultureInfo.CurrentCulture, text, arguments);
        }

        #endregion
    }
}
