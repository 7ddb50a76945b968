/*
 * Exception for an unknown availability type ID, carrying a fixed message and wrapping the
 * exception that revealed it.
 */
using System;
using System.Diagnostics.Contracts;

namespace MelnoLia.Dal.Exceptions
{
    public class NonexistentAvailabilityTypeIDException : Exception
    {
        public NonexistentAvailabilityTypeIDException(Exception innerException)
            : base("The specified availability type ID does not exist.", innerException)
        {
        }
    }
}
