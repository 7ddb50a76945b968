/*
 * Exception for an unsupported firmware version, whose message tells a null or empty version apart
 * from a named one.
 */
using System;

namespace MelnoLia.Exceptions.Parameters
{
    public class NoSuchFWVersionException : Exception
    {
        public NoSuchFWVersionException() : base()
        {
        }

        public NoSuchFWVersionException(string FWVersion)
            :
            base(String.IsNullOrEmpty(FWVersion) ?
            "Firmware version is empty." : String.Format("Firmware version {0} is not supported.", FWVersion))
        {
        }
    }
}
