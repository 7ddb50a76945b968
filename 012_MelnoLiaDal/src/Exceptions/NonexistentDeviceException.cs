/*
 * Exceptions for unit IDs missing from the database and for a unit lacking a stored firmware
 * version; each message is built from the IDs passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelnoLia.Dal.Exceptions
{
    internal class NonexistentDeviceException : Exception
    {
        /// <summary>
        /// IDs are joined with a comma and a space, so IDs 3 and 7 end the message with "not found:
        /// 3, 7".
        /// </summary>
        public NonexistentDeviceException(IEnumerable<int> unitIDs)
            : base("The following unit IDs were not found: " + string.Join(", ", unitIDs))
        {
        }
        public NonexistentDeviceException(int unitID)
            : base("The following unit ID was not found: " + unitID)
        {
        }
        public NonexistentDeviceException()
            : base("One or more units IDs were not found."){ }
        
    }
    public class MissingFirmwareVersionsException : Exception
    {
        
            public MissingFirmwareVersionsException(int unitID)   : base("The following devices is missing a firmware version in the database: "+unitID)
        {
        }
    }
}
