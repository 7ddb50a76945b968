using System;

namespace MelnoLia.Exceptions.Tasks
{
    /// <summary>
    /// Thrown when a task id cannot be found; the message holds the id in its default Guid format.
    /// </summary>
    public class NoSuchTaskIdException : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public NoSuchTaskIdException()
            : base()
        {
        }

        /// <summary>
        /// Constructor with TaskId
        /// </summary>
        /// <param name="TaskID"></param>
        public NoSuchTaskIdException(Guid TaskID)
            : base(string.Format("Task {0} does not exist", TaskID.ToString()))
        {
        }
    }
}
