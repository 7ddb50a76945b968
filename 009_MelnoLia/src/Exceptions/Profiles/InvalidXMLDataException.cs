/*
 * Exception for bad XML data: with no arguments its message points to the server log, otherwise it
 * prefixes the given validation message.
 */
using System;

namespace MelnoLia.Exceptions.Profiles
{
    public class InvalidXMLDataException : Exception
    {
        public InvalidXMLDataException() :
            base("XML data is invalid, please see server log for details")
        { }

        public InvalidXMLDataException(string ValidationMsg) :
            base(string.Format("Invalid XML data: {0}", ValidationMsg))
        { }
    }
}
