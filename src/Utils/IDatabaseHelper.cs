using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using NHibernate;

namespace Ralsatra.ApplicationFramework.NH.Persistence.Utils
{
	/// <summary>
	/// Interface for a database creation or deletion helper class.
	/// </summary>
	public interface IDatabaseHelper : IDisposable
	{
		#region Properties

		/// <summary>
		/// Access to the <see cref="ISessionFactory" />.
		/// </summary>
		ISessionFactory SessionFactory { get; }

		#endregion

		#region Methods

		/// <summary>
		/// This method reads from the mapping information the schema and executes a create-statement
		/// for each database table.
		/// </summary>
		/// <remarks>
		/// The statements are written to the Output- and Trace-facility.
		/// </remarks>
		[SuppressMessage("Microsoft.Naming", "CA1702", Justification = "AB: Naming is intended.")]
		[SuppressMessage("Microsoft.Naming", "CA1709", Justification = "AB: Naming is intended.")]
		void ReCreateDb();

		/// <summary>
		/// This method reads from the mapping information the schema and executes a create-statement
		/// for each database table.
		/// </summary>
		/// <remarks>
		/// The statements are written to the Output- and Trace-facility.
		/// </remarks>
		void CreateDatabase();

		/// <summary>
		/// Will drop all database (tables, ...).
		/// </summary>
		void DeleteDatabase();

		/// <summary>
		/// Access to the connection-string.
		/// </summary>
		string ConnectionString { get; }

		/// <summary>
		/// Execute all queries in the given stream.
		/// </summary>
		/// <param name="queryStream">The stream to read the queries from. Statements have to be separated by "GO".</param>
		void ExecuteQueries(Stream queryStream);

		/// <summary>
		/// Execute all queries in the given file.
		/// </summary>
		/// <param name="queryFilePathName">The name of the file to read the queries from. Statements have to be separated by "GO".</param>
		void ExecuteQueries(string queryFilePathName);

		#endregion
	}
}
