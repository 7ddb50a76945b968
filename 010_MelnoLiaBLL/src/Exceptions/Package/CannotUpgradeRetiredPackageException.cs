/*
 * An exception with a fixed message that rejects upgrading a device to a retired package.
 */
using System;

namespace MelnoLia.BLL.Exceptions.Package
{
    internal class CannotUpgradeRetiredPackageException : Exception
    {
        public CannotUpgradeRetiredPackageException()
            : base("You cannot upgrade a device to a retired package.")
        {

        }
    }
}
