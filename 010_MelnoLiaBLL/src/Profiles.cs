/*
 * Static profile operations that mostly forward their arguments to Dal.Profiles, which registers,
 * lists, activates, deactivates and reads profiles and creates write-profile task tokens. Two
 * methods build one upload message per task token, for V5 or V6 units, and hand the whole set to
 * MessageDistributer as a single bulk message. IsNewVersion asks PackageOperations whether a
 * software version belongs to a hex device.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SOLRINEX.Framework.Protocol.App.Messages.General;
using SOLRINEX.Framework.Protocol.App.Messages.Unit.Tasks;
using MelnoLia.Common;
using MelnoLia.Common.Contracts;
using MelnoLia.Common.Entities;
using MelnoLia.Dal;

namespace MelnoLia.BLL
{
    public class Profiles
    {
        /// <summary>
        /// Which profiles GetProfiles lists; the values are the @Active codes of spDMLGetProfilesList.
        /// </summary>
        public enum ProfileFilter
        {
            ShowAll = 0,
            ShowActive = 1
        }

        public static decimal RegisterProfile(string certificateName, System.Guid requestId, string Name, string profileXML, int checksum, int HWVersion, int ProfileNumber, int ProfileVersion, bool isActive)
        {
            // XElement.Parse throws on text that is not well-formed XML, so a malformed profile
            // stops here before anything reaches the data layer.
            XElement profileElement = XElement.Parse(profileXML);
            // The byte cast keeps only the low 8 bits in an unchecked context, so a HWVersion of
            // 300 would be stored as 44.
            return Dal.Profiles.RegisterProfile(certificateName, requestId, Name, profileElement, checksum, (byte)HWVersion, ProfileNumber, ProfileVersion, isActive);
        }

        public static List<spDMLGetProfilesListResult> GetProfiles(string CertificateName, System.Guid requestId, ProfileFilter activeOnly)
        {
            // The enum's numeric value is passed as the active code, so ShowActive sends 1 and
            // ShowAll sends 0.
            return Dal.Profiles.GetProfiles(CertificateName, requestId, (int)activeOnly);
        }

        public static int DeactivateProfile(string CertificateName, System.Guid requestId, int profileId)
        {
            return Dal.Profiles.DeactivateProfile(CertificateName, requestId, profileId);
        }

        public static int ActivateProfile(string CertificateName, System.Guid requestId, int profileId)
        {
            return Dal.Profiles.ActivateProfile(CertificateName, requestId, profileId);
        }

        public static spDMLGetProfileDataResult GetProfileData(string CertificateName, System.Guid requestId, int profileId)
        {
            return Dal.Profiles.GetProfileData(CertificateName, requestId, profileId);
        }

        public static void WriteV5ProfileToUnits(int profileVersion, bool isNew, IEnumerable<TaskToken> taskTokens)
        {
            // Each message takes its unit and task from its token and shares profileVersion and
            // isNew, with the last argument fixed at 0.
            IEnumerable<ProfileUploadTaskMessage> msgs = taskTokens.Select(token => new ProfileUploadTaskMessage(token.UnitID, token.TaskID, profileVersion, isNew, 0));
            MessageDistributer.DistributeDataMessage(new AppBulkMessage(msgs));
        }

        public static void WriteV6ProfileToUnits(int profileVersion, IEnumerable<TaskToken> taskTokens)
        {
            // Unlike the V5 path, VspUploadTaskMessage carries no isNew flag, only the unit, the
            // task and the profile version.
            IEnumerable<VspUploadTaskMessage> msgs = taskTokens.Select(token => new VspUploadTaskMessage(token.UnitID, token.TaskID, profileVersion));
            MessageDistributer.DistributeDataMessage(new AppBulkMessage(msgs));
        }

        public static TaskToken[] CreateWriteProfileTasks(int profileVersion, int[] unitIDs, bool isV5)
        {
            return Dal.Profiles.CreateWriteProfileTasks(profileVersion, unitIDs, isV5);
        }

        public static bool IsNewVersion(int v5DeviceSoftwareVersion)
        {
            // A hex device therefore counts as not new, and any other version counts as new.
            return !PackageOperations.IsHexDevice(v5DeviceSoftwareVersion);
        }
    }
}
