using System;
using System.Configuration;
using System.Data.SqlClient;

namespace Tests
{
    /// <summary>
    /// Connections to the SQL Server stand-in that run-tests.sh starts, from App.config's connection strings (which
    /// the project's code under test reads too, and which run-tests.sh points at the stand-in's port).
    /// </summary>
    public static class Databases
    {
        /// <summary>A database no other test uses: the stand-in creates it empty on first use.</summary>
        public static string Fresh() =>
            new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["CoreDB"].ConnectionString) { InitialCatalog = "t" + Guid.NewGuid().ToString("N") }.ConnectionString;

        /// <summary>Runs sql with @p0, @p1... taken from args on the App.config connection string of that name.</summary>
        public static object Scalar(string connectionName, string sql, object[] args)
        {
            using (var db = new SqlConnection(ConfigurationManager.ConnectionStrings[connectionName].ConnectionString))
            {
                db.Open();
                var cmd = new SqlCommand(sql, db);
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
                return cmd.ExecuteScalar();
            }
        }
    }
}
