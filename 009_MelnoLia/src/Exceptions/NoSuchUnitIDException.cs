/*
 * Exception for an unknown unit id; ServiceFaultConverter maps it to NoSuchUnitID.
 */
using System;

namespace MelnoLia.Exceptions
{
    public class NoSuchUnitIDException : Exception
    {
        public NoSuchUnitIDException(int unitId)
            : base(string.Format("Unit id #{0} does not exist", unitId))
        {
        }
    }
}
