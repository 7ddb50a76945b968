/*
 * An exception with no arguments and a fixed message saying a folder for the package already
 * exists.
 */
using System;

namespace MelnoLia.BLL.Exceptions.Package
{
    public class PackageFolderAlreadyExistsException : Exception
    {
        public PackageFolderAlreadyExistsException()
            : base("A folder for the specified package already exists.")
        {
            
        }
    }
}
