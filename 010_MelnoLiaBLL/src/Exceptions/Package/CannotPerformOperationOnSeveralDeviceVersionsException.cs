/*
 * Assembly-internal exception whose fixed message reports that the given devices span more than
 * one device version.
 */
using System;

namespace MelnoLia.BLL.Exceptions.Package
{
    internal class CannotPerformOperationOnSeveralDeviceVersionsException: Exception
    {
        public CannotPerformOperationOnSeveralDeviceVersionsException()
            :base("Cannot perform the operation - the provided list of devices are of more than one device version.")
        {
        }
    }
}
