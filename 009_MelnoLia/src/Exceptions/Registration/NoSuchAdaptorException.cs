/*
 * Signals a request for an adaptor that does not exist, naming that adaptor in the message.
 */
using System;

namespace MelnoLia.Exceptions.Registration
{
    public class NoSuchAdaptorException : Exception
    {
        public NoSuchAdaptorException() : base() { }
        public NoSuchAdaptorException(string adaptorName) :
            base(string.Format("Adaptor {0} does not exist", adaptorName))
        {}
    }
}
