/*
 * An exception that puts the module file path into its message and keeps the save error as its
 * InnerException.
 */
using System;

namespace MelnoLia.BLL.Exceptions.Package
{
    public class ModuleFileSavingFailedException : Exception
    {
        public ModuleFileSavingFailedException(string filePath, Exception ex)
            : base(string.Format("Failed to save the module file '{0}'.  Please consult the InnerException for more details.", filePath), ex)
        {

        }
    }
}
