/*
 * Seeds a unit with a random id into CoreDB, asks the MelnoLia BLL for read-parameter tasks on it
 * and prints the UplinkTasks rows stored for that unit. It then builds a V6 package in a
 * repository folder and prints the folder's files, its fileList.txt and the stored package record.
 * The admin queue is read last, after the tasks are created, and the read-parameter messages
 * inside the one bulk message taken from it are printed; if nothing arrives within five seconds
 * Receive throws MessageQueueException.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Messaging;
using MelnoLia.BLL;
using MelnoLia.Common.Entities;
using SOLRINEX.Framework.Protocol.App.Messages.General;
using SOLRINEX.Framework.Protocol.App.Messages.Unit.Tasks;

namespace MelnoLiaExample
{
    /// <summary>
    /// Runs two MelnoLia BLL jobs against CoreDB (App.config names it) and the uplink queue: read-parameter tasks
    /// for a unit it creates, and a V6 package written to a repository folder (the first argument, by default
    /// .run/packages). Prints the stored rows, the files and the messages read back from the queue.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Relative paths, the default included, resolve against the current directory;
            // CreateDirectory does nothing when the folder already exists.
            string repository = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(".run", "packages"));
            Directory.CreateDirectory(repository);
            var random = new Random();
            // Next's upper bound is exclusive, so ids run from 100000 to 199998.
            int unitId = random.Next(100000, 199999);
            var db = new SqlConnection(ConfigurationManager.ConnectionStrings["CoreDB"].ConnectionString);
            db.Open();
            // 5348 is a firmware number listed by the v5 MajorVersionFactory, whose table for it
            // includes both SpeedLimit and GpsFilter.
            var insert = new SqlCommand("INSERT INTO Units (U_Id, U_Version, U_Active, SoftwareVersion) VALUES (@id, 500, 1, 5348)", db);
            insert.Parameters.AddWithValue("@id", unitId.ToString());
            insert.ExecuteNonQuery();
            Console.WriteLine("Unit {0}: device version 500, software version 5348", unitId);

            var tokens = UnitParameters.CreateGetParamTasks(new[]
            {
                new DeviceParameter { DeviceID = unitId, ParameterName = "SpeedLimit" },
                new DeviceParameter { DeviceID = unitId, ParameterName = "GpsFilter" }
            });
            Console.WriteLine("CreateGetParamTasks: tasks " + string.Join(", ", tokens.Select(t => t.TaskID + " " + t.Parameter.ParameterName)));
            var select = new SqlCommand("SELECT TaskId, TaskType, Status, Data FROM UplinkTasks WHERE UnitId = @id", db);
            select.Parameters.AddWithValue("@id", unitId);
            var rows = select.ExecuteReader();
            // The Data column is read as bytes and shown as ASCII text.
            while (rows.Read())
                Console.WriteLine("  UplinkTasks row: task {0}, type {1}, status {2}, data '{3}'", rows[0], rows[1], rows[2], System.Text.Encoding.ASCII.GetString((byte[])rows[3]));
            rows.Close();

            // Always four digits, so the folder name's "0000" format gives the same text as the
            // plain number.
            int version = random.Next(1000, 9999);
            var modules = new[]
            {
                new PackageModule { Name = "firmware", Version = 1, FileName = "fw.bin", DevicePath = "/opt/fw.bin", Content = new byte[] { 1, 2, 3, 4 } },
                new PackageModule { Name = "config", Version = 2, FileName = "unit.cfg", DevicePath = "/etc/unit.cfg", Content = System.Text.Encoding.ASCII.GetBytes("speed=90") }
            };
            PackageOperations.CreateV6Package(version, "example package", 1, new[] { 600 }, 30, modules, repository);
            string folder = Path.Combine(repository, version.ToString("0000"));
            // Files are sorted by name so the printout does not depend on directory order.
            Console.WriteLine("CreateV6Package {0}: folder {1} holds {2}", version, folder, string.Join(", ", Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n)));
            Console.Write(File.ReadAllText(Path.Combine(folder, "fileList.txt")));
            // Single throws unless exactly one listed package has this version.
            var package = PackageOperations.GetList(true).Single(p => p.Version == version);
            Console.WriteLine("  stored package {0}: '{1}', availability {2}, device versions {3}, restart timeout {4}",
                package.Version, package.Description, package.AvailabilityTypeID, string.Join(",", package.SupportedDeviceVersionIDs), package.RestartTimeout);

            // The private queue adminq on this machine; the binary formatter matches the one
            // MSMQWrapper.Wrap uses for message bodies.
            using (var queue = new MessageQueue(@".\private$\adminq") { Formatter = new BinaryMessageFormatter() })
            {
                // Takes the first waiting message; a body that is not an AppBulkMessage throws
                // InvalidCastException.
                var bulk = (AppBulkMessage)queue.Receive(TimeSpan.FromSeconds(5)).Body;
                // The typed foreach casts each element, so any other message type in the bulk
                // throws InvalidCastException.
                foreach (ReadParamTaskMessage m in bulk.Messages)
                    Console.WriteLine("Queue: ReadParamTaskMessage unit {0}, task {1}, parameter {2}", m.UnitId, m.TaskId, m.ParameterName);
            }
            // The messaging provider's pooled connections keep the process alive; end it here.
            Environment.Exit(0);
        }
    }
}
