using System.Collections;
using System.Collections.Generic;
using Ralsatra.ApplicationFramework.Foundation.Utility.Collections;

namespace Ralsatra.ApplicationFramework.NH.Persistence
{
	using NHibernate.Collection;
	using NHibernate.Engine;
	using NHibernate.Persister.Collection;
	using NHibernate.UserTypes;

	/// <summary>
	/// Uses the <see cref="RalsatraPersistentObservableList{E}"/> for the database interface.
	/// </summary>
	/// <typeparam name="T">the type of the element of the list</typeparam>
	public class RalsatraObservableListType<T> : IUserCollectionType
	{
		//-------------------------------------------------------------------------
		#region IUserCollectionType Members

		/// <summary>
		/// Does the collection contain the entity.
		/// </summary>
		/// <param name="collection">The collection.</param>
		/// <param name="entity">The entity.</param>
		public bool Contains(object collection, object entity)
		{
			// The collection must be an IList<T>. A null entity cast to a value type T throws
			// NullReferenceException.
			return ((IList<T>)collection).Contains((T)entity);
		}

		/// <summary>
		/// Gets an enumerator for the elements.
		/// </summary>
		/// <param name="collection">The collection.</param>
		public IEnumerable GetElements(object collection)
		{
			return (IEnumerable)collection;
		}

		/// <summary>
		/// Gets the "row index" of the entity, the index of the element in the list.
		/// </summary>
		/// <param name="collection">The collection.</param>
		/// <param name="entity">The entity.</param>
		public object IndexOf(object collection, object entity)
		{
			// The element's position is the list index stored for it. Returns -1, boxed, if the
			// entity is absent.
			return ((IList<T>)collection).IndexOf((T)entity);
		}

		/// <summary>
		/// Instantiates a collection of this type.
		/// </summary>
		/// <param name="anticipatedSize">Expected size of the collection.</param>
		public object Instantiate(int anticipatedSize)
		{
			// A negative anticipatedSize means the size is unknown. Only a size of zero or more is
			// used as the initial capacity.
			return anticipatedSize >= 0 ?
				new RalsatraObservableList<T>(new List<T>(anticipatedSize)) :
				new RalsatraObservableList<T>();
		}

		/// <summary>
		/// Instantiates the specified session.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="persister">The persister.</param>
		public IPersistentCollection Instantiate(ISessionImplementor session, ICollectionPersister persister)
		{
			// An empty persistent list for NHibernate to fill with rows while it loads the
			// collection.
			return new RalsatraPersistentObservableList<T>(session);
		}

		/// <summary>
		/// Replaces the elements of the <paramref name="target"/> by those of the <paramref name="original"/>.
		/// </summary>
		/// <param name="original">The original.</param>
		/// <param name="target">The target.</param>
		/// <param name="persister">The persister.</param>
		/// <param name="owner">The owner.</param>
		/// <param name="copyCache">The copy cache.</param>
		/// <param name="session">The session.</param>
		public object ReplaceElements
			(object original, object target, ICollectionPersister persister, object owner, IDictionary copyCache, ISessionImplementor session)
		{
			// The target instance is kept and emptied, then refilled in the original's order, so
			// indexes match the original's positions.
			var list = (IList<T>)target;
			list.Clear();

			foreach (var obj in ((IEnumerable)original))
			{
				list.Add((T)obj);
			}
			return list;
		}

		/// <summary>
		/// Wraps the specified session.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="collection">The collection.</param>
		public IPersistentCollection Wrap(ISessionImplementor session, object collection)
		{
			// The collection must be an RalsatraObservableList<T>. Any other list type throws
			// InvalidCastException.
			return new RalsatraPersistentObservableList<T>(session, (RalsatraObservableList<T>)collection);
		}

		//-------------------------------------------------------------------------
		#endregion IUserCollectionType Members
		//-------------------------------------------------------------------------


	}
}
