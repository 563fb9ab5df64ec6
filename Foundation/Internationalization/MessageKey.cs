using System.Resources;

namespace Ralsatra.ApplicationFramework.Internationalization
{
    /// <summary>
    /// Identifies a localized message by its resource string and its number.
    /// </summary>
    public class MessageKey
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageKey"/> class.
        /// </summary>
        /// <param name="resourceManager">The resource manager that holds the message's text.</param>
        /// <param name="name">The name of the message's resource string.</param>
        /// <param name="number">The number of the message.</param>
        public MessageKey(ResourceManager resourceManager, string name, int number)
        {
            ResourceManager = resourceManager;
            Name = name;
            Number = number;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The resource manager that holds the message's text.
        /// </summary>
        public ResourceManager ResourceManager { get; private set; }

        /// <summary>
        /// The name of the message's resource string.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The number of the message.
        /// </summary>
        public int Number { get; private set; }

        #endregion
    }
}
