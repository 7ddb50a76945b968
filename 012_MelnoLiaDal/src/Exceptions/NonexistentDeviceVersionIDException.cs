/*
 * Signals unknown device version IDs; the parameterless constructor passes a null inner exception,
 * so both share one message.
 */
using System;

namespace MelnoLia.Dal.Exceptions
{
    public class NonexistentDeviceVersionIDException : Exception
    {
        public NonexistentDeviceVersionIDException() : this(null) { }
        public NonexistentDeviceVersionIDException(Exception innerException) : base("One or more of the specified device version IDs does not exist.", innerException) {}
    }
}
