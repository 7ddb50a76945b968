using System;
using System.Configuration;
using System.Data.SqlClient;

namespace Tests
{
    /// <summary>Connection strings to the SQL Server stand-in that .ci/run starts (port from SQLSERVER_PORT, default 14331 as in App.config).</summary>
    public static class Databases
    {
        public static string Port => Environment.GetEnvironmentVariable("SQLSERVER_PORT") ?? "14331";

        public static string ConnectionString(string catalog) =>
            "Data Source=127.0.0.1," + Port + ";Initial Catalog=" + catalog + ";User ID=sa;Password=x;Encrypt=false";

        /// <summary>A database no other test uses: the stand-in creates it empty on first use.</summary>
        public static string Fresh() => ConnectionString("t" + Guid.NewGuid().ToString("N"));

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
