/*
 * Raised when a package's availability type would be lowered; fixed message, no extra data.
 */
using System;

namespace MelnoLia.Dal.Exceptions
{
    internal class CannotLowerAvailabilityTypeException : Exception
    {
        public CannotLowerAvailabilityTypeException()
            : base("You cannot lower the availability type of a package.")
        {
        }
    }
}
