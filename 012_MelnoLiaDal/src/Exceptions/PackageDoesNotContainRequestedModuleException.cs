/*
 * Raised when a requested module is not in the given package; fixed message, no extra data.
 */
using System;

namespace MelnoLia.Dal.Exceptions
{
    public class PackageDoesNotContainRequestedModuleException : Exception
    {
        public PackageDoesNotContainRequestedModuleException()
            : base("The requested module could is not present in the specified package.")
        {
        }
    }
}
