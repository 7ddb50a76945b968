/*
 * Signals an unknown package version, optionally wrapping the lower-level exception behind it;
 * both constructors give one message.
 */
using System;

namespace MelnoLia.Dal.Exceptions
{
    public class NonexistentPackageVersionException : Exception
    {
        public NonexistentPackageVersionException(Exception innerException)
            : base("The specified package version does not exist.", innerException)
        {
        }

        public NonexistentPackageVersionException()
            : this(null)
        { }
    }
}
