/*
 * Exception whose message names the operation, e.g. "Function X is not implemented".
 */
using System;

namespace MelnoLia.Exceptions
{
    public class FunctionNotImplementedException : Exception
    {
        public FunctionNotImplementedException(string functionName)
            : base(string.Format("Function {0} is not implemented", functionName))
        {
        }
    }
}
