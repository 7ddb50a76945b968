/*
 * Exception with one fixed message: the package already exists in the database.
 */
using System;

namespace MelnoLia.Exceptions.Packages
{
    public class PackageAlreadyExistsException : Exception
    {
        public PackageAlreadyExistsException() : base("The specified package already exists in the database.") { }
        
    }
}
