/*
 * Exception for a task type that does not exist; the string constructor puts that type name into
 * the message.
 */
using System;

namespace MelnoLia.Dal.Exceptions
{
    public class NoSuchTaskTypeException : Exception
    {
        public NoSuchTaskTypeException()
        {
        }

        public NoSuchTaskTypeException(string taskType)
            : base(String.Format("Task type '{0}' does not exist", taskType))
        {
        }
    }
}
