using System;

namespace Ralsatra.ApplicationFramework.NH.Persistence
{
	/// <summary>
	/// Lifetime observer interface for business-logic-session.
	/// </summary>
	public interface ISessionLifetimeObserver
	{
		#region Events

		/// <summary>
		/// Event is raised whenever a session has been opened.
		/// </summary>
		/// <remarks>
		/// Attention in case of business-logic-session-pool the SessionOpened event ist raised once per
		/// pooled instance -- NOT -- per physical session.
		/// </remarks>
		event EventHandler<SessionLifetimeEventArgs> SessionOpened;

		/// <summary>
		/// Event is raised whenever a session has been terminated.
		/// </summary>
		/// <remarks>
		/// Attention in case of business-logic-session-pool the SessionTerminated event ist raised once per
		/// pooled instance -- NOT -- per physical session.
		/// </remarks>
		event EventHandler<SessionLifetimeEventArgs> SessionTerminated;

		#endregion
	}
}
