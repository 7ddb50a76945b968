// Stand-in for the maker's SOLRINEX.Framework library, its logging, which no registry serves: only the members the project
// calls. Each entry is one line appended to the file named by the appSettings key "SOLRINEX.LogFile", by default
// solrinex.log in the program's folder.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;

namespace SOLRINEX.Framework.Logging
{
    public static class Logger
    {
        private static readonly object sync = new object();

        public static string LogFile
        {
            get
            {
                return ConfigurationManager.AppSettings["SOLRINEX.LogFile"]
                    ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "solrinex.log");
            }
        }

        public static void LogInfo(string message)
        {
            Write("Information", message, "General", null);
        }

        public static void LogInfo(string message, string category, Dictionary<string, object> extendedProperties)
        {
            Write("Information", message, category, extendedProperties);
        }

        public static void LogWarning(string message)
        {
            Write("Warning", message, "General", null);
        }

        public static void LogError(Exception exception)
        {
            Write("Error", exception.ToString(), "Error", null);
        }

        public static void LogError(string message, string category, Dictionary<string, object> extendedProperties)
        {
            Write("Error", message, category, extendedProperties);
        }

        private static void Write(string severity, string message, string category, Dictionary<string, object> extendedProperties)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + severity + " [" + category + "] " + message;
            if (extendedProperties != null && extendedProperties.Count > 0)
            {
                line += " {" + string.Join(", ", extendedProperties.Select(p => p.Key + "=" + p.Value)) + "}";
            }
            lock (sync)
            {
                File.AppendAllText(LogFile, line.Replace(Environment.NewLine, " | ") + Environment.NewLine);
            }
        }
    }
}
