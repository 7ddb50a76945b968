/*
 * An exception with a fixed message that keeps the error from a failed package-folder creation as
 * its InnerException.
 */
using System;

namespace MelnoLia.BLL.Exceptions.Package
{
    public class PackageFolderCreationFailedException : Exception
    {
        public PackageFolderCreationFailedException(Exception innerException)
            : base(
 "Failed to create the package folder. Please consult the InnerException for more details.",
 innerException)
        {

        }
    }
}
