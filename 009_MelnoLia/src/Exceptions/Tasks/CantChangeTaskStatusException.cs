/*
 * Exception for a task status change that cannot be made, with both status names placed in its
 * message.
 */
using System;
using System.Linq;

namespace MelnoLia.Exceptions.Tasks
{
    public class CantChangeTaskStatusException : Exception
    {
        public CantChangeTaskStatusException() : base()
        {
        }

        public CantChangeTaskStatusException(string oldStatus, string newStatus)
            :
            base(String.Format("Can't change task status from {0} to {1}", oldStatus, newStatus))
        {
        }
    }
}
