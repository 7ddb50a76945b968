/*
 * Exception with one fixed message forbidding duplicate parameter names.
 */
using System;

namespace MelnoLia.Exceptions.Parameters
{
    public class DuplicateParameterException : Exception
    {
        public DuplicateParameterException() :
            base("There must not be duplicate parameter names.")
        { }
    }
}
