/*
 * An exception that keeps the error from a failed file-list creation as its InnerException.
 */
using System;

namespace MelnoLia.BLL.Exceptions.Package
{
    public class FileListCreationFailedException : Exception
    {
        public FileListCreationFailedException(Exception ex)
            : base("Failed to create the file list. Please consult the InnerException for more details.", ex)
        {

        }
    }
}
