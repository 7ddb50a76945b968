using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using MelnoLia.Common.Contracts;
using MelnoLia.Common.Entities;
using MelnoLia.Dal;

namespace MelnoLia.BLL
{
    /// <summary>
    /// Provides unit registration APIs
    /// </summary>
    public class UnitRegistration
    {
        #region Public methods
        /// <param name="unitId">Specifies to which unit should be registred</param>
        /// <param name="adaptorName">Specifies which adaptor should be registered to unit</param>
        public static RegistrationResult RegisterUnitToAdaptor(string certificateName, Guid requestId, int unitId, string adaptorName)
        {
            // Only the first row is inspected, and the flags are tested in order: a missing unit
            // outranks a missing adaptor, which outranks an existing link. A null flag makes
            // .Value throw InvalidOperationException instead of mapping to a result.
            var res = Dal.Registration.RegisterUnitToAdaptor(certificateName, requestId, unitId, adaptorName);

            // Check if any rows are retrieved
            if ((res == null) || (res.Count == 0))
                return RegistrationResult.EmptyRecordset;

            // Check if unit is exsits
            if (!res[0].IsUnitExsits.Value)
                return RegistrationResult.InvalidUnit;

            // Check if adaptor is exsits
            if (!res[0].IsAdaptorsExsits.Value)
                return RegistrationResult.InvalidAdaptor;

            // Check if registration already exists
            if (res[0].IsRegisterUnitToAdaptorExsits.Value)
                return RegistrationResult.ConnectionExists;

            // Success
            return RegistrationResult.Success;
        }

        /// <param name="certificateName"></param>
        /// <param name="requestId"></param>
        /// <param name="unitIds">Specifies to which unit should be registred</param>
        /// <param name="adaptorName">Specifies which adaptor should be registered to unit</param>
        /// <param name="isAdaptorExists">Indicate that adaptor is exists</param>
        public static List<spDMLRegisterUnitsListToAdaptorResult> RegisterUnitsToAdaptor(string certificateName, Guid requestId, string adaptorName, XElement unitIds, out bool isAdaptorExists)
        {
            // Outcomes come back per unit; whether the adaptor exists is reported separately
            // through isAdaptorExists, which the data layer sets.
            List<spDMLRegisterUnitsListToAdaptorResult> registrationResults = Dal.Registration.RegisterUnitsToAdaptor(certificateName, requestId, adaptorName, unitIds, out isAdaptorExists);

            return registrationResults;
        }


        public static List<spDMLDeRegisterUnitsListToAdaptorResult> DeRegisterUnitsToAdaptor(string certificateName, Guid requestId, string adaptorName, XElement unitIds, out bool isAdaptorExists)
        {
            // Removal counterpart of RegisterUnitsToAdaptor; isAdaptorExists is likewise set by
            // the data layer.
            List<spDMLDeRegisterUnitsListToAdaptorResult> registrationResults = Dal.Registration.DeRegisterUnitsToAdaptor(certificateName, requestId, adaptorName, unitIds, out isAdaptorExists);

            return registrationResults;
        }

        /// <param name="unitId">Specifies to which unit should be registred</param>
        /// <param name="adaptorName">Specifies which adaptor should be registered to unit</param>
        public static RegistrationResult DeRegisterUnitToAdaptor(string certificateName, Guid requestId, int unitId, string adaptorName)
        {
            // Same check order as registration, but here a missing link is the failure
            // (ConnectionDoesNotExist) and an existing one means success.
            var res = Dal.Registration.DeRegisterUnitToAdaptor(certificateName, requestId, unitId, adaptorName);

            // Check if any rows are retrieved
            if ((res == null) || (res.Count == 0))
                return RegistrationResult.EmptyRecordset;

            // Check if unit is exsits
            if (!res[0].IsUnitExsits.Value)
                return RegistrationResult.InvalidUnit;

            // Check if adaptor is exsits
            if (!res[0].IsAdaptorsExsits.Value)
                return RegistrationResult.InvalidAdaptor;

            // Check if registration doesn't exist
            if (!res[0].IsRegisterUnitToAdaptorExsits.Value)
                return RegistrationResult.ConnectionDoesNotExist;

            // Success
            return RegistrationResult.Success;
        }

        /// <summary>
        /// Retrieves all the available/registered adaptors (Future Services) supported in the version
        /// </summary>
        public static List<DictionaryEntry> GetAdaptors(string certificateName, Guid requestId)
        {
            // Each adaptor becomes a pair with AdaptorID as key and AdaptorName as value. ToList
            // runs the query once, here.
            return (from item in Dal.Registration.GetAdaptors(certificateName, requestId)
                    select new DictionaryEntry(item.AdaptorID, item.AdaptorName)).ToList();
        }

        /// <summary>
        /// Register a unit to the system.
        /// If a unit with the same serial number exists in the DB, the IMEI is updated.
        /// </summary>
        /// <param name="certificateName"></param>
        /// <param name="requestId"></param>
        /// <param name="IMEIMD5"></param>
        /// <param name="serialNumber"></param>
        /// <param name="IMSI"></param>
        /// <param name="softwareVersion"></param>
        /// <returns>
        /// returns  -1 general failure
        /// returns  -2 IMSI existing
        /// returns  -3 IMEI existing
        /// returns  -4 Serial number existing
        /// returns value >0 : unit ID
        /// </returns>
        public static int UnitRegisterIMEI(string certificateName, Guid requestId, byte[] IMEIMD5, string serialNumber, string IMSI, int softwareVersion)
        {
            // The code is passed through unchanged, so callers must rule out the negative codes
            // before treating it as a unit ID.
            return Dal.Registration.UnitRegisterIMEI(certificateName, requestId, IMEIMD5, serialNumber, IMSI, softwareVersion);
        }

        public static DataTable NewUnitsEnrollment(string certificateName, Guid requestId, List<IMEISerial> IMEISerial)
        {
            // The whole IMEI/serial list goes to the data layer in one bulk call, and its table is
            // returned as is.
            return Dal.Registration.BulkEnrollUnits(certificateName, requestId, IMEISerial);
        }
        #endregion
    }
}
