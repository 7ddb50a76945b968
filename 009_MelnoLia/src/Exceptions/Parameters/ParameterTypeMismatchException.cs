/*
 * Exception whose message is a fixed header followed by the given mismatch strings, each on its
 * own line, joined by a newline and a space.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelnoLia.Exceptions.Parameters
{
   public class ParameterTypeMismatchException : Exception
    {

        public ParameterTypeMismatchException(IEnumerable<string> paramTypesMismatches)
            : base("The following parameters have the wrong value type: \n" + string.Join("\n ", paramTypesMismatches))
        {
        }
    }
}
