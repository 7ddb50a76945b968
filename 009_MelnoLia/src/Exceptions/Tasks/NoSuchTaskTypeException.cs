/*
 * Signals an unknown task type, quoting the given type name in the message.
 */
using System;

namespace MelnoLia.Exceptions.Tasks
{
    public class NoSuchTaskTypeException : Exception
    {
        public NoSuchTaskTypeException() : base() { }
        public NoSuchTaskTypeException(string taskType) :
            base(string.Format("Task type '{0}' does not exist", taskType))
        { }
    }
}
