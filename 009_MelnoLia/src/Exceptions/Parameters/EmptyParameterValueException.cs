/*
 * Signals a missing parameter value for a unit, putting the parameter name and unit number into
 * the message.
 */
using System;

namespace MelnoLia.Exceptions.Parameters
{
    public class EmptyParameterValueException : Exception
    {
        public EmptyParameterValueException(string ParameterName, int UnitId)
            : base(string.Format("Parameter {0} does not exist for unit# {1}",ParameterName,UnitId))
        {}

        public EmptyParameterValueException()
            : base()
        { }
    }
}
