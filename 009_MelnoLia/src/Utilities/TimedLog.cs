/*
 * Wraps a caller's action or function so that each call writes one log line giving its start time,
 * method name, arguments, optional result, elapsed milliseconds and WCF caller details. Run and
 * Return each first build a dictionary of extended properties from the current service context,
 * then copy its values into a ten-slot array that fills LogFormatString. Once the delegate
 * finishes, LogSuccess or LogFailure fills the elapsed slot, and the result slot for Return,
 * before writing the line through Logger. Exceptions from the delegate are logged and then
 * rethrown unchanged.
 */
namespace MelnoLia.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Text;
    using SOLRINEX.Framework.Logging;

    /// <summary>
    ///     Utility methods for creating timed log entries.
    /// </summary>
    public static class TimedLog
    {
        /// <summary>
        /// Slots are 0 time, 1 method, 2 formatted arguments, 3 returned text, 4 elapsed
        /// milliseconds, then 5 session, 6 certificate, 7 request ID, 8 client IP and 9 client
        /// port; the comma layout makes each entry one comma-separated record.
        /// </summary>
        private const string LogFormatString = "{0},{1}({2}){3},{4},Milliseconds,{5},{6},{7},{8},{9}";

        /// <summary>
        ///     Logs the starts of the given action and invokes it. Afterwards logs it's end.
        /// </summary>
        /// <param name="requestID">The request ID.</param>
        /// <param name="methodName">The method name.</param>
        /// <param name="argsObject">The args object.</param>
        /// <param name="action">The action.</param>
        /// <exception cref="arg:action">If action throws any exception it will be logged and rethrown.</exception>
        public static void Run(Guid requestID, string methodName, object argsObject, Action action)
        {
            Contract.Requires(requestID != Guid.Empty);
            Contract.Requires(!string.IsNullOrWhiteSpace(methodName));
            Contract.Requires(action != null);

            var extendedProperties = GetExtendedProperties(requestID);
            var formatArgs = GetFormatArgs(requestID, extendedProperties, methodName, argsObject);
            // The stopwatch starts only after the context data and argument text are built, so
            // their cost is not counted in the logged time.
            var stopwatch = Stopwatch.StartNew();
            try
            {
                action();
            }
            catch (Exception ex)
            {
                LogFailure(extendedProperties, formatArgs, stopwatch.Elapsed, ex);
                throw;
            }

            // This call sits outside the try, so an exception thrown while logging success here is
            // not reported as a failure of the action.
            LogSuccess(extendedProperties, formatArgs, stopwatch.Elapsed);
        }

        /// <summary>
        ///     Logs the starts of the given function and invokes it. Afterwards logs it's end + the result.
        /// </summary>
        /// <typeparam name="T">The Type of the returned value of the function.</typeparam>
        /// <param name="requestID">The request ID.</param>
        /// <param name="methodName">The method name.</param>
        /// <param name="argsObject">The args object.</param>
        /// <param name="func">The func.</param>
        /// <returns>The value returned from <paramref name="func" /></returns>
        /// <exception cref="arg:func">If action throws any exception it will be logged and rethrown.</exception>
        public static T Return<T>(Guid requestID, string methodName, object argsObject, Func<T> func)
        {
            Contract.Requires(requestID != Guid.Empty);
            Contract.Requires(!string.IsNullOrWhiteSpace(methodName));
            Contract.Requires(func != null);

            var extendedProperties = GetExtendedProperties(requestID);
            var formatArgs = GetFormatArgs(requestID, extendedProperties, methodName, argsObject);
            var stopwatch = Stopwatch.StartNew();
            T result;
            try
            {
                result = func();
                // Unlike Run, success is logged inside the try, so an exception from formatting
                // the result or from the logger is caught below, logged as a failure and rethrown.
                LogSuccess(extendedProperties, formatArgs, stopwatch.Elapsed, result);
            }
            catch (Exception ex)
            {
                LogFailure(extendedProperties, formatArgs, stopwatch.Elapsed, ex);
                throw;
            }

            return result;
        }

        private static void LogSuccess(Dictionary<string, object> extendedProperties, object[] formatArgs,
                                       TimeSpan operationLength)
        {
            Contract.Requires(extendedProperties != null);

            // The chained assignment stores the same truncated value in both places; 12.7 ms
            // becomes 12.
            formatArgs[4] =
                extendedProperties["Elapsed time (Milliseconds)"] = (long) operationLength.TotalMilliseconds;
            Logger.LogInfo(string.Format(LogFormatString, formatArgs), "General",
                           extendedProperties);
        }

        private static void LogSuccess(Dictionary<string, object> extendedProperties,
                                       object[] formatArgs,
                                       TimeSpan operationLength,
                                       object result)
        {
            Contract.Requires(extendedProperties != null);

            // Slot 3 starts as an empty string, so only Return's log lines carry a text such as "
            // returned 42".
            formatArgs[3] = " returned " + FormatValue(result);
            formatArgs[4] =
                extendedProperties["Elapsed time (Milliseconds)"] = (long) operationLength.TotalMilliseconds;
            Logger.LogInfo(string.Format(LogFormatString, formatArgs), "General",
                           extendedProperties);
        }

        private static void LogFailure(Dictionary<string, object> extendedProperties, object[] formatArgs,
                                       TimeSpan operationLength, Exception exception)
        {
            Contract.Requires(extendedProperties != null);
            Contract.Requires(exception != null);

            // Slot 3 stays empty on failure, and the exception travels only in the extended
            // properties under "Exception" in the "Error" category.
            extendedProperties["Elapsed time (Milliseconds)"] =
                formatArgs[4] = (long) operationLength.TotalMilliseconds;
            extendedProperties["Exception"] = exception;
            Logger.LogError(string.Format(LogFormatString, formatArgs), "Error",
                            extendedProperties);
        }

        [Pure]
        private static object[] GetFormatArgs(Guid requestID, Dictionary<string, object> extendedProperties,
                                              string methodName, object argsObject)
        {
            Contract.Ensures(requestID != Guid.Empty);
            Contract.Ensures(extendedProperties != null);
            Contract.Ensures(!string.IsNullOrWhiteSpace(methodName));

            // The order of this array must match the placeholders in LogFormatString; slot 4 is
            // null until a success or failure path sets it.
            var formatArgs = new object[]
                             {
                                 extendedProperties["Time"], methodName, FormatArgs(argsObject), "",
                                 null, extendedProperties["SessionId"],
                                 extendedProperties["CertificateName"], requestID,
                                 extendedProperties["ClientIP"], extendedProperties["ClientPort"]
                             };

            return formatArgs;
        }

        [Pure]
        private static Dictionary<string, object> GetExtendedProperties(Guid requestID)
        {
            Contract.Requires(requestID != Guid.Empty);
            Contract.Ensures(Contract.Result<Dictionary<string, object>>() != null);
            // Every context value goes through Try, so a call made outside a WCF operation, where
            // the current contexts are null, still logs, with null entries and a port of 0.
            var extendedProperties = new Dictionary<string, object>
                                     {
                                         {"Time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")},
                                         {"CertificateName", Try(() => ServiceSecurityContext.Current.PrimaryIdentity.Name)},
                                         {
                                             "SessionId",
                                             Try(() => OperationContext.Current.SessionId.Split(new[] { "uuid:" }, StringSplitOptions.None)[1])
                                         },
                                         {"RequestID", requestID},
                                         {
                                             "ClientIP",
                                             Try(
                                                 () =>
                                                 ((RemoteEndpointMessageProperty)
                                                  OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name])
                                                     .Address)
                                         },
                                         {
                                             "ClientPort",
                                             Try(
                                                 () =>
                                                 ((RemoteEndpointMessageProperty)
                                                  OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name]).Port)
                                         }
                                     };
            return extendedProperties;
        }

        /// <summary>
        /// Swallows any exception from the delegate and returns the type's default, null for
        /// references and 0 for int.
        /// </summary>
        private static T Try<T>(Func<T> valueFunc)
        {
            Contract.Requires(valueFunc != null);
            try
            {
                return valueFunc();
            }
            catch
            {
                return default(T);
            }
        }

        [Pure]
        private static string FormatArgs(object argsObject)
        {
            Contract.Ensures(Contract.Result<string>() != null);

            // A null arguments object and an object with no public instance properties both give
            // an empty slot 2.
            if (argsObject == null)
                return "";

            var stringBuilder = new StringBuilder();
            var properties = argsObject.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            if (properties.Length == 0)
                return "";

            // Each property is written as "Name=value;", with values formatted by FormatValue, so
            // arrays and nulls show the same way as in results.
            foreach (var propertyInfo in properties)
                stringBuilder.Append(string.Format("{0}={1};", propertyInfo.Name,
                                                   FormatValue(propertyInfo.GetValue(argsObject, null))));

            // The trailing ';' is cut off and every comma becomes ';', keeping the comma-separated
            // record intact; new { Id = 5, Tags = new[] {1, 2} } gives "Id=5;Tags={1;2}".
            var result = stringBuilder.ToString(0, stringBuilder.Length - 1).Replace(",", ";");
            return result;
        }

        private static string FormatValue(object value)
        {
            Contract.Ensures(Contract.Result<string>() != null);
            // Null becomes "<null>", an array is expanded element by element, and any other value
            // uses its own ToString.
            string result = value == null ? "<null>" : value is Array ? FormatArray((Array) value) : value.ToString();
            return result;
        }

        [Pure]
        private static string FormatArray(Array array)
        {
            Contract.Requires(array != null);
            Contract.Ensures(!string.IsNullOrEmpty(Contract.Result<string>()));
            // An empty array shows its runtime type instead of braces, for example "<empty
            // System.Int32[]>".
            if (array.Length == 0) return string.Format("<empty {0}>", array.GetType());
            var res = new StringBuilder("{");
            // OfType<object> boxes value-type elements and drops null elements, so an object array
            // {1, null, 2} is written as {1,2}.
            array.OfType<object>().Aggregate(res, ((sb, item) =>
                                                   {
                                                       sb.Append(item);
                                                       sb.Append(",");
                                                       return sb;
                                                   }));
            // Removes the comma appended after the last element before the closing brace is added.
            res.Remove(res.Length - 1, 1);
            res.Append("}");

            var result = res.ToString();
            return result;
        }
    }
}
