using System;
using SOLRINEX.Framework.Protocol.App.Interface;

namespace MelnoLia.Common.Entities.Packages
{
    /// <summary>
    /// Lookup Tables Package ( Device Type, Device Version...)
    /// </summary>
    public class LookupTables 
    {
        /// <summary>
        /// Both arrays start null and nothing here fills them, so readers must handle a null table
        /// as well as an empty one.
        /// </summary>
        private AvailabilityType[] _availabilityTypes;
        private DeviceVersion[] _deviceVersions;

        #region Public Properties


        /// <summary>
        /// Gets or sets the availability types.
        /// </summary>
        /// <value>The availability types.</value>
        public AvailabilityType[] AvailabilityTypes
        {
            get { return _availabilityTypes; }
            set { _availabilityTypes = value; }
        }

        /// <summary>
        /// Gets or sets the device versions.
        /// </summary>
        /// <value>The device versions.</value>
        public DeviceVersion[] DeviceVersions
        {
            // The setter stores the caller's array itself, so later edits to that array show
            // through this property.
            get { return _deviceVersions; }
            set { _deviceVersions = value; }
        }


        #endregion
    }
}
