using NHibernate;

namespace Ralsatra.ApplicationFramework.NH.Persistence
{
	/// <summary>
	/// Provides a NHibernate-session.
	/// </summary>
	public interface ISessionOwner
	{
		#region Properties

		/// <summary>
		/// NHibernate-session.
		/// </summary>
		ISession ManagedSession { get; }

		#endregion
	}
}
