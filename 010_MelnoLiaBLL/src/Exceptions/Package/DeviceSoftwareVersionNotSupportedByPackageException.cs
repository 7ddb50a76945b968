/*
 * An exception with no arguments whose fixed message says a device's software version needs a CRC
 * or HEX module that the package lacks.
 */
using System;

namespace MelnoLia.BLL.Exceptions.Package
{
    internal class DeviceSoftwareVersionNotSupportedByPackageException : Exception
    {
        public DeviceSoftwareVersionNotSupportedByPackageException()
            : base("One or more of the specified devices has a software version that requires a CRC or HEX module, which the specified package does not contain.")
        {

        }
    }
}
