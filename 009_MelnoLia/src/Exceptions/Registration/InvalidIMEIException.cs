/*
 * Signals an invalid IMEI, quoting the rejected string in the message when one is given.
 */
using System;

namespace MelnoLia.Exceptions.Registration
{
    public class InvalidIMEIException : Exception
    {
        public InvalidIMEIException() : base() { }
        public InvalidIMEIException(string imei)
            : base(string.Format("Invalid IMEI #{0}", imei))
        { }
    }
}
