/*
 * Adds a small set of named error codes to the base exception. Each constructor passes the code,
 * severity, message and any inner exception straight to the base and keeps no state of its own.
 */
using System;
namespace SOLRINEX.Common.Base
{
    public class GRTSQLException : SOLRINEXBaseException
    {
        /// <summary>
        /// The constructors take a plain int, so a member of this enum must be cast to int before
        /// it is passed as the error code.
        /// </summary>
        public enum ErrorCodes
        {
            Other = 5000,
            TransportLevel = 20
        }
        public GRTSQLException(int errorCode, int severity, string message, string stackTrace, Exception innerException) : base(errorCode, severity, message, innerException)
        {
        }
        public GRTSQLException(int errorCode, int severity, string message, Exception innerException) : base(errorCode, severity, message, innerException)
        {
        }
        public GRTSQLException(int errorCode, int severity, string message) : base(errorCode, severity, message)
        {
        }
    }
}
