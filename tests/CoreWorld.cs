using System;
using System.ServiceModel;

namespace Tests
{
    /// <summary>Units of a test's own in CoreDB, and clients of the hosted MelnoLia service (MELNOLIA_URL).</summary>
    public static class CoreWorld
    {
        static readonly Random random = new Random();

        /// <summary>A new unit id prefix of seven digits; units made with it are prefix*10+n.</summary>
        public static int NewPrefix()
        {
            lock (random) return random.Next(1000000, 9999999);
        }

        public static int AddUnit(int unitId, short deviceVersion, int? softwareVersion)
        {
            Exec("INSERT INTO Units (U_Id, U_Version, U_Active, SoftwareVersion) VALUES (@p0, @p1, 1, @p2)", unitId.ToString(), deviceVersion, (object)softwareVersion ?? DBNull.Value);
            return unitId;
        }

        public static void Exec(string sql, params object[] args) => Databases.Scalar("CoreDB", sql, args);

        public static object Scalar(string sql, params object[] args) => Databases.Scalar("CoreDB", sql, args);

        public static T Client<T>(string service)
        {
            string url = (Environment.GetEnvironmentVariable("MELNOLIA_URL") ?? "http://127.0.0.1:8091/MelnoLia/") + service + ".svc";
            return new ChannelFactory<T>(new BasicHttpBinding { MaxReceivedMessageSize = 67108864 }, url).CreateChannel();
        }
    }
}
