using System;
namespace SOLRINEX.Common.Base
{
    public class GRTSQLException : SOLRINEXBaseException
    {
        /// <summary>
        /// Constructors take a plain int, so pass these values with a cast, for example
        /// (int)ErrorCodes.TransportLevel gives 20 and (int)ErrorCodes.Other gives 5000.
        /// </summary>
        public enum ErrorCodes
        {
            Other = 5000,
            TransportLevel = 20
        }
        public GRTSQLException(int m_ErrorCode, int p_Severity, string Message, string StackTrace, Exception p_innerException) : base(m_ErrorCode, p_Severity, Message, p_innerException)
        {
        }
        /// <summary>
        /// Keeps the original exception as InnerException for later inspection.
        /// </summary>
        public GRTSQLException(int m_ErrorCode, int p_Severity, string Message, Exception p_innerException) : base(m_ErrorCode, p_Severity, Message, p_innerException)
        {
        }
        public GRTSQLException(int m_ErrorCode, int p_Severity, string Message) : base(m_ErrorCode, p_Severity, Message)
        {
        }
    }
}
