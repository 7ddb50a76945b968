using System;
using MelnoLia.Common.Entities;
using MelnoLia.Dal;

namespace MelnoLia.BLL
{
    /// <summary>
    /// Provides commonly used functions and feature
    /// </summary>
    public class CommonUtilities
    {
        /// <summary>
        /// Check if the unit exit in the Database.
        /// </summary>
        /// <param name="unitId"></param>
        /// <returns></returns>
        public static bool IsUnitExist(string certificateName, Guid requestId, int unitId)
        {
            var res = Dal.CommonUtilities.IsUnitExist(certificateName, requestId, unitId);
            // A null result from the data layer counts as "not found", so callers only ever get
            // true or false.
            return res.HasValue ? res.Value : false;
        }

        public static Device[] GetDevices(string unitId)
        {
            return Dal.CommonUtilities.GetDevices(unitId);
        }

    }
}
