/*
 * Raised when a package would be linked to a retired device version; it carries a fixed message.
 */
using System;

namespace MelnoLia.Dal.Exceptions
{
    internal class CannotCreatePackageWithRetiredDeviceVersionException : Exception
    {
        public CannotCreatePackageWithRetiredDeviceVersionException()
            : base("You cannot create a package that has an associated device version which is retired.")
        {
        }

    }
}
