/*
 * Exception whose message names a unit and the adaptor it is already registered to.
 */
using System;

namespace MelnoLia.Exceptions.Registration
{
    public class UnitAdaptorConnectionExistsException : Exception
    {
        public UnitAdaptorConnectionExistsException() { }

        public UnitAdaptorConnectionExistsException(int unitId, string adaptorName) :
            base(string.Format("Unit {0} already registered to {1} adaptor", unitId, adaptorName))
        { }
    }
}
