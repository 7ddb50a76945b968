/*
 * Public exception whose fixed message reports an invalid, inaccessible or missing repository path
 * from the configuration file.
 */
using System;

namespace MelnoLia.BLL.Exceptions.Package
{
    public class InvalidRepositoryPathException: Exception
    {
        public InvalidRepositoryPathException()
            : base("The repository path specified in the configuration file is invalid, inaccessible or does not exist.")
        {
        }
    }
}
