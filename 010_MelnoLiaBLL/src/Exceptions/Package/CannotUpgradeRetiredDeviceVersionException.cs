/*
 * Assembly-internal exception whose fixed message says a device with a retired device version
 * cannot be upgraded.
 */
using System;

namespace MelnoLia.BLL.Exceptions.Package
{
    internal class CannotUpgradeRetiredDeviceVersionException: Exception
    {
        public CannotUpgradeRetiredDeviceVersionException()
            :base("You cannot upgrade a device with a retired device version.")
        {
        }
    }
}
