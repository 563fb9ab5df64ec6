using System.Collections.Generic;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.SqlCommand;
using NHibernate.Transform;

namespace Ralsatra.ApplicationFramework.NH.Persistence
{
	/// <summary>
	/// Configures the query to eagerly load the given relationships. This is important to prevent lazy loading exceptions, for example.
	/// </summary>
	/// <typeparam name="T">root entity type</typeparam>
	public class JoinCriteriaHelper<T>
	{
		#region Fields

		private const string AliasPrefix = "alias_";
		private const char PathSeparatorReplacementChar = '_';

		#endregion Fields

		#region Properties

		/// <summary>
		/// Paths in the order they were added. Earlier paths create the aliases that later ones
		/// reuse.
		/// </summary>
		private readonly List<PreloadPath> m_preloadPaths;

		#endregion Properties

		#region Constructors

		public JoinCriteriaHelper()
		{
			m_preloadPaths = new List<PreloadPath>();
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Takes a path such as "Order/Lines". It returns this for chaining. A null or empty path
		/// is accepted here, but CreateDetachedCriteria throws InvalidOperationException for it.
		/// </summary>
		public JoinCriteriaHelper<T> AddPath(string path)
		{
			m_preloadPaths.Add(new PreloadPath(path));

			return this;
		}

		public DetachedCriteria CreateDetachedCriteria()
		{
			var criteria = DetachedCriteria.For<T>();

			// DistinctRootEntityResultTransformer prevents duplication of Root object instances
			// Note that it does not use the sql "select distinct" statement, so there is less overhead
			criteria.SetResultTransformer(new DistinctRootEntityResultTransformer());

			return CreateAliases(criteria);
		}

		public ICriteria CreateExecutableCriteria(ISession session)
		{
			return CreateDetachedCriteria().GetExecutableCriteria(session);
		}

		/// <summary>
		/// Example: paths "A/B" and "A/C" create alias_A for A, alias_A_B for alias_A.B, and
		/// alias_A_C for alias_A.C. The shared prefix A is joined once.
		/// </summary>
		private DetachedCriteria CreateAliases(DetachedCriteria dc)
		{
			var aliases = new Dictionary<string, string>();

			foreach (var preloadPath in m_preloadPaths)
			{
				var e = new PreloadPathEnumerator(preloadPath);
				while (e.MoveNext())
				{
					var element = e.Current;
					var currentPath = e.CurrentPath;
					var previousPath = e.PreviousPath;

					// The keys are aliases and the values are paths, so this checks whether the
					// prefix is already joined.
					if (!aliases.ContainsValue(currentPath))
					{
						// Only the first element of a path gets here: its PreviousPath is empty,
						// and every deeper prefix was added on the step before.
						if (!aliases.ContainsValue(previousPath))
						{
							// nested childs
							var aliasForPath = ToAlias(currentPath);
							aliases.Add(aliasForPath, currentPath);

							// instruct nh to fetch the objects eagerly
							dc.CreateAlias(element, aliasForPath, JoinType.LeftOuterJoin);
						}
						else
						{
							// nested childs with non-root parent
							var alias = ToAlias(previousPath);
							// For "A/B", the parent alias alias_A qualifies the property, giving
							// alias_A.B.
							var aliasForPath = ToAlias(currentPath);
							aliases.Add(aliasForPath, currentPath);

							// create an alias for the property in the alias object
							dc.CreateAlias(alias + '.' + element, aliasForPath, JoinType.LeftOuterJoin);
						}
					}
				}
			}

			return dc;
		}

		private static string ToAlias(string path)
		{
			if (string.IsNullOrEmpty(path))
				return string.Empty;

			// Example: "A/B" becomes "alias_A_B".
			return AliasPrefix + path.Replace(PreloadPath.PathSeparator, PathSeparatorReplacementChar);
		}

		#endregion Methods
	}

#pragma warning disable 1591
	/// <summary>
	/// Represents a preload path for a <see cref="System.Collections.Generic.IList{T}"/>.
	/// </summary>
	public class PreloadPath
	{
		public const char PathSeparator = '/';
		private readonly string m_path;

		/// <summary>
		/// Initializes a new instance of the <see cref="PreloadPath"/> class.
		/// </summary>
		/// <param name="path">The relative path.</param>
		public PreloadPath(string path)
		{
			m_path = path;
		}

		/// <summary>
		/// Retrieves a <see cref="string"/> array containing the elements of this path.
		/// </summary>
		public string[] GetPathElements()
		{
			// A null or empty path throws InvalidOperationException.
			if (!IsValid)
				throw new System.InvalidOperationException();

			// Example: "A/B/C" gives ["A", "B", "C"].
			return m_path.Split(PathSeparator);
		}

		/// <summary>
		/// Determines if this <see cref="PreloadPath"/> instance is valid for use.
		/// </summary>
		/// <returns>A <see cref="System.Boolean"/> value representing access.</returns>
		public bool IsValid
		{
			get
			{
				return !string.IsNullOrEmpty(m_path);
			}
		}

		//---------------------------------------------------------------------
	}

	/// <summary>
	/// Enumerates the elements of a <see cref="PreloadPath"/>.
	/// </summary>
	public class PreloadPathEnumerator : System.Collections.Generic.IEnumerator<string>
	{
		private readonly string[] m_elements;
		private int m_indexCurr;

		/// <summary>
		/// Initializes a new instance of the <see cref="PreloadPathEnumerator"/> class.
		/// </summary>
		/// <param name="preloadPath">The preload path.s</param>
		public PreloadPathEnumerator(PreloadPath preloadPath)
		{
			// Starts before the first element, so MoveNext must be called before Current.
			m_indexCurr = -1;
			m_elements = preloadPath.GetPathElements();
		}

		#region IEnumerator<string> Members

		public void Dispose()
		{
			System.GC.SuppressFinalize( this );
		}

		public bool MoveNext()
		{
			// Stops at the last element. Further calls keep returning false.
			if (m_indexCurr >= m_elements.Length - 1)
				return false;

			m_indexCurr++;
			return true;
		}

		public void Reset()
		{
			m_indexCurr = -1;
		}

		#endregion

		#region IEnumerator Members

		public string Current
		{
			get
			{
				// Before the first MoveNext or after Reset, the index is -1 and this throws
				// IndexOutOfRangeException.
				return m_elements[m_indexCurr];
			}
		}

		object System.Collections.IEnumerator.Current
		{
			get
			{
				return this.Current;
			}
		}
		#endregion

		//---------------------------------------------------------------------

		public string PreviousPath
		{
			get
			{
				return GetPath(m_indexCurr - 1);
			}
		}

		//---------------------------------------------------------------------

		public string CurrentPath
		{
			get
			{
				return GetPath(m_indexCurr);
			}
		}

		private string GetPath(int index)
		{
			// An out-of-range index gives an empty string, so PreviousPath of the first element is
			// "".
			if (index < 0 || index > m_elements.Length - 1)
				return string.Empty;

			// Example: for ["A", "B", "C"] and index 1 this joins the first two elements, giving
			// "A/B".
			return string.Join(PreloadPath.PathSeparator.ToString(), System.Linq.Enumerable.Take(m_elements, index + 1));
		}
		//---------------------------------------------------------------------
	}
#pragma warning restore 1591
}
