/*
 * An exception with a fixed message that keeps the error from a failed file-list write as its
 * InnerException.
 */
using System;

namespace MelnoLia.BLL.Exceptions.Package
{
    public class FileListWriteFailedException : Exception
    {
        public FileListWriteFailedException(Exception innerException)
            : base(
 "Failed to write to the file list. Please consult the InnerException for more details.",
 innerException)
        {

        }
    }
}
