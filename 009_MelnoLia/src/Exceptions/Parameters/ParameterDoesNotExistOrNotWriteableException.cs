/*
 * Signals parameters that are absent or not writable, with messages for none, one or many
 * parameter names.
 */
using System.Collections.Generic;

namespace MelnoLia.Exceptions.Parameters
{
    public class ParameterDoesNotExistOrNotWriteableException : System.Exception
    {
        public ParameterDoesNotExistOrNotWriteableException()
        {
        }

        /// <summary>
        /// The single-name message only says the parameter does not exist.
        /// </summary>
        public ParameterDoesNotExistOrNotWriteableException(string paramName) : base(string.Format("Parameter {0} does not exist.", paramName))
        {
        }

        /// <summary>
        /// All given names are listed after the colon, separated by a comma and a space.
        /// </summary>
        public ParameterDoesNotExistOrNotWriteableException(IEnumerable<string> paramNames) : base("The following parameters do not exist or are not writeable:" + string.Join(", ", paramNames))
        {
        }
    }
}
