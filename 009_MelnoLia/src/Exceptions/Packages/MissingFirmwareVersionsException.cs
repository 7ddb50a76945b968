/*
 * Signals that an upgrade is refused because some units lack a firmware version.
 */
using System.Collections.Generic;

namespace MelnoLia.Exceptions.Packages
{
    public class MissingFirmwareVersionsException : System.Exception
    {
        /// <summary>
        /// The IDs are joined with a comma and a space. An empty list leaves nothing after the
        /// colon.
        /// </summary>
        public MissingFirmwareVersionsException(IEnumerable<int> unitIDs) : base("Cannot perform upgrade - one or more devices are missing a firmware version in the database: " + string.Join(", ", unitIDs))
        {
        }
    }
}
