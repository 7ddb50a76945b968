/*
 * Extends Exception with an integer error code and an integer severity that travel with the
 * message. Every constructor passes the message and the optional inner exception to Exception,
 * then stores both numbers through the public properties, which callers can still change after
 * construction.
 */
using System;
namespace SOLRINEX.Common.Base
{
    public class SOLRINEXBaseException : Exception
    {
        /// <summary>
        /// Backing field for ErrorCode; no range check or validation is applied, so any int,
        /// including zero or a negative value, is kept exactly as given.
        /// </summary>
        private int m_ErrorCode;
        private int m_Severity;
        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        /// <value>The error code.</value>
        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }
        /// <summary>
        /// Gets or sets the severity.
        /// </summary>
        /// <value>The severity.</value>
        public int Severity
        {
            get { return m_Severity; }
            set { m_Severity = value; }
        }
        public SOLRINEXBaseException(int errorCode, int severity, string message, string stackTrace, Exception innerException) : base(message, innerException)
        {
            this.ErrorCode = errorCode;
            this.Severity = severity;
        }
        public SOLRINEXBaseException(int errorCode, int severity, string message) : base(message)
        {
            this.ErrorCode = errorCode;
            this.Severity = severity;
        }
        public SOLRINEXBaseException(int errorCode, int severity, string message, Exception innerException) : base(message, innerException)
        {
            this.ErrorCode = errorCode;
            this.Severity = severity;
        }
    }
}
