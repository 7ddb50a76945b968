/*
 * Raised when a package omits a device version that has it as latest GA.
 */
using System;

namespace MelnoLia.Dal.Exceptions
{
    internal class PackageMustSupportLatestGALinkedDeviceVersionException : Exception
    {
        public PackageMustSupportLatestGALinkedDeviceVersionException()
            : base("All device versions that have this package set as their latest GA must be specified as supported.")
        {
        }
    }
}
