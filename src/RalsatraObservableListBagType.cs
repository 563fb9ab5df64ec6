using Ralsatra.ApplicationFramework.Foundation.Utility.Collections;
using System.Collections;
using System.Collections.Generic;

namespace Ralsatra.ApplicationFramework.NH.Persistence
{
	using NHibernate.Collection;
	using NHibernate.Engine;
	using NHibernate.Persister.Collection;
	using NHibernate.UserTypes;

	/// <summary>
	/// Uses the <see cref="RalsatraPersistentObservableBag{E}"/> for the database interface.
	/// </summary>
	/// <typeparam name="T">the type of the element of the list</typeparam>
	public class RalsatraObservableListBagType<T> : IUserCollectionType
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
			// The collection must be an IList<T>, or the cast throws InvalidCastException.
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
		/// Gets the "row index" of the entity
		/// </summary>
		/// <param name="collection">The collection.</param>
		/// <param name="entity">The entity.</param>
		public object IndexOf(object collection, object entity)
		{
			// Returns -1, boxed, when the entity is not in the list.
			return ((IList<T>)collection).IndexOf((T)entity);
		}

		/// <summary>
		/// Instantiates a collection of this type.
		/// </summary>
		/// <param name="anticipatedSize">Expected size of the collection.</param>
		public object Instantiate(int anticipatedSize)
		{
			// A negative size means unknown. It must not reach List<T>, whose constructor throws
			// ArgumentOutOfRangeException for a negative capacity.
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
			// An empty persistent bag for NHibernate to fill while it loads the collection.
			return new RalsatraPersistentObservableBag<T>(session);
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
			// The target keeps its identity. Its contents are replaced by the original's elements
			// in enumeration order.
			var list = (IList<T>)target;
			list.Clear();

			foreach (var obj in (IEnumerable)original)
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
			// Only an RalsatraObservableList<T> can be wrapped. Any other IList<T> throws
			// InvalidCastException here.
			return new RalsatraPersistentObservableBag<T>(session, (RalsatraObservableList<T>)collection);
		}

		//-------------------------------------------------------------------------
		#endregion IUserCollectionType Members
		//-------------------------------------------------------------------------


	}
}
