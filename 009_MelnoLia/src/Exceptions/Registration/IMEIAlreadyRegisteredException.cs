/*
 * Signals that an IMEI is already registered, quoting the given IMEI string in the message.
 */
using System;

namespace MelnoLia.Exceptions.Registration
{
    public class IMEIAlreadyRegisteredException : Exception
    {
        public IMEIAlreadyRegisteredException() : base() { }
        public IMEIAlreadyRegisteredException(string imei)
            : base(string.Format("IMEI #{0} is already registered", imei))
        { }
    }
}
