/*
 * Raised on retiring a package still set as a device version's latest GA.
 */
using System;

namespace MelnoLia.Dal.Exceptions
{
    internal class CannotRetireLatestGAPackageException : Exception
    {
        public CannotRetireLatestGAPackageException()
            : base("You cannot retire a package that is set as the latest GA for a device version.")
        {
        }
    }
}
