/*
 * Builds SqlException instances by reflection on SqlClient's non-public members, so that tests can
 * pass errors with a chosen number and class to code that converts them.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;

namespace Ralsatra.ApplicationFramework.NH.Persistence.Tests
{
    /// <summary>
    /// Makes SqlExceptions as SqlClient makes them from a server's error, which no server here can send.
    /// </summary>
    internal static class SqlExceptions
    {
        private const BindingFlags Internal = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static SqlException Create(int number, byte errorClass)
        {
            // Single throws unless SqlError has exactly one non-public constructor with eight
            // parameters.
            var error = typeof(SqlError).GetConstructors(Internal).Single(c => c.GetParameters().Length == 8)
                .Invoke(new object[] { number, (byte)1, errorClass, "server", "error " + number, "", 0, null });
            var errors = Activator.CreateInstance(typeof(SqlErrorCollection), true);
            // The collection gets the one error, and CreateException then wraps that collection in
            // a new SqlException.
            typeof(SqlErrorCollection).GetMethod("Add", Internal).Invoke(errors, new[] { error });
            return (SqlException)typeof(SqlException).GetMethod("CreateException", Internal, new[] { typeof(SqlErrorCollection), typeof(string) })
                .Invoke(null, new[] { errors, "16.0" });
        }
    }
}
