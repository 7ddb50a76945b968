/*
 * An exception with no arguments and a fixed message saying the package does not support the given
 * device version.
 */
using System;

namespace MelnoLia.BLL.Exceptions.Package
{
    internal class DeviceVersionNotSupportedByPackageException : Exception
    {
        public DeviceVersionNotSupportedByPackageException()
            : base("The specified device version is not supported by the specified package.")
        {

        }
    }
}
