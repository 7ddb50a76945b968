using System;

namespace MelnoLia.Exceptions.Packages
{
    /// <summary>
    /// Thrown for a device version other than 500 (V5) and 600 (V6).
    /// </summary>
    public class UnsupportedDeviceVersionException : Exception
    {
        public UnsupportedDeviceVersionException(int deviceVersion)
            : base(string.Format("Device version {0} is not supported", deviceVersion))
        {
        }
    }
}
