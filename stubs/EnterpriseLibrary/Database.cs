// Stand-in for Enterprise Library's Data Access Application Block (Microsoft.Practices.EnterpriseLibrary.Data),
// which no registry serves: only the members the project calls. A database is named by the configuration's
// connection string of the same name.
using System.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public abstract class Database
    {
        protected Database(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; private set; }
    }

    public static class DatabaseFactory
    {
        /// <summary>Throws ConfigurationErrorsException when the configuration has no connection string of that name.</summary>
        public static Database CreateDatabase(string name)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
            if (settings == null)
            {
                throw new ConfigurationErrorsException("The connection string for the database '" + name + "' does not exist in the configuration.");
            }
            return new ConfiguredDatabase(settings.ConnectionString);
        }

        private sealed class ConfiguredDatabase : Database
        {
            public ConfiguredDatabase(string connectionString) : base(connectionString)
            {
            }
        }
    }
}
