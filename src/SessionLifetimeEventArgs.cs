using System;
using NHibernate;

namespace Ralsatra.ApplicationFramework.NH.Persistence
{
    /// <summary>
    /// Represents event data associated with a unit of work event.
    /// </summary>
    public class SessionLifetimeEventArgs : EventArgs
    {
        /// <summary>
        /// The session that is currently managed.
        /// </summary>
        public ISession Session { get; private set; }

        /// <summary>
        /// Constructs a new instance from the passed <paramref name="session"/>.
        /// </summary>
        public SessionLifetimeEventArgs(ISession session)
        {
            // No null check, so Session may be null.
            Session = session;
        }
    }
}
