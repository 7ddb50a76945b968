/*
 * Raised when a V5 package would be linked to other device versions; fixed message.
 */
using System;

namespace MelnoLia.Dal.Exceptions
{
    internal class V5PackageMustBeOnlyV5Exception : Exception
    {
        public V5PackageMustBeOnlyV5Exception()
            : base("A V5 package cannot be associated with other device versions.")
        {
        }
    }
}
