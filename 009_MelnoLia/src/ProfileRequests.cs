/*
 * Exposes profile operations as WCF web GET endpoints: it registers a profile after checking its
 * name, number, version and event-tree XML; it lists, activates, deactivates and reads profiles;
 * and it queues profile-write tasks to units. Each instance captures the caller's certificate
 * identity and a new request id, and passes both to every BLL call. Each implemented operation
 * runs inside TimedLog.Return with a label and its arguments. Bad input, unknown profiles and
 * missing units are thrown as exceptions. The single-unit write delegates to the bulk write, which
 * branches on the units' common device version.
 */
using SOLRINEX.Framework.Protocol.Unit.EventTree;
using SOLRINEX.ServiceModel.Dispatcher;
using MelnoLia.Common;
using MelnoLia.Common.Contracts;
using MelnoLia.Common.Entities;
using MelnoLia.Contracts;
using MelnoLia.Contracts.ContractTypes;
using MelnoLia.Exceptions;
using MelnoLia.Exceptions.Packages;
using MelnoLia.Exceptions.Parameters;
using MelnoLia.Exceptions.Profiles;
using MelnoLia.Exceptions.Tasks;
using MelnoLia.Settings;
using MelnoLia.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;


using System.ServiceModel.Web;


namespace MelnoLia
{
	[ErrorHandlerBehaviour(ExceptionToFaultConverter = typeof(ServiceFaultConverter))]
	public class ProfileRequests : IProfiles
    {
        /// <summary>
        /// Name of the caller's primary identity, or empty when there is no service security
        /// context; it is the first argument of every BLL call.
        /// </summary>
        readonly string certificateName;
        /// <summary>
        /// Request id.
        /// </summary>
        private readonly Guid requestId;

        /// <summary>
        /// The requestId is created once per instance, so all calls on the same instance share it;
        /// it is sent to BLL and echoed back in several results.
        /// </summary>
        public ProfileRequests() {
            certificateName = ServiceSecurityContext.Current == null ? "" : ServiceSecurityContext.Current.PrimaryIdentity.Name;

            requestId = Guid.NewGuid();
        }

       
        [WebGet]
        public CompositeType OTAUnitShutDown(int unitId) {
                throw new FunctionNotImplementedException("OTAUnitShutDown(int unitId)");
            
        }
        
        /// <summary>
        /// The checks run in this order and the first failure throws: null name, empty name, name
        /// longer than ParameterNameMaxLength, number outside 1..ProfileNumberMaxValue, version
        /// outside 0..ProfileVersionMaxValue. So number 0 is rejected while version 0 is accepted.
        /// </summary>
        private static void ValidateProfile(string Name, int ProfileNumber, int ProfileVersion)
        {            
            if (Name == null)
                throw new ArgumentNullException("Profile name", "Profile name can't be null  ");
            if (Name == "")
                throw new ArgumentException("Profile name can't be empty  ", "Profile name");
            if (Name.Length > DML.Default.ParameterNameMaxLength)
                throw new System.ArgumentException(string.Format("Profile name can't be longer than {0}  ", DML.Default.ParameterNameMaxLength), "Profile name");
            if (ProfileNumber < 1 || ProfileNumber > DML.Default.ProfileNumberMaxValue)
                throw new ArgumentException(string.Format("Profile number must be between 1 and {0}  ", DML.Default.ProfileNumberMaxValue), "Profile number");
            if (ProfileVersion < 0 || ProfileVersion > DML.Default.ProfileVersionMaxValue)
                throw new ArgumentException(string.Format("Profile version must be between zero and {0}  ", DML.Default.ProfileVersionMaxValue), "Profile version");
        }
        
        [WebGet]
        public CompositeType ProfileRegister(string name, string profileXml, int hwVersion, int profileNumber, int profileVersion)
        {
           
			return TimedLog.Return(requestId, "ProfileRequests.ProfileRegister", new { name, profileXml, hwVersion, profileNumber, profileVersion }, () =>
			                       {
			                       		// Validation comes first, so a bad name, number or version
			                       		// is reported before the XML is parsed or the database is
			                       		// touched.
			                       		ValidateProfile(name, profileNumber, profileVersion);
			                       
			                       		int validationErrCode;
			                       		try
			                       		{
			                       			// The code that ValidateXml returns is not checked
			                       			// here but is stored with the profile; only an
			                       			// exception from it stops registration, re-thrown as
			                       			// InvalidXMLDataException with the same message.
			                       			validationErrCode = EventTreeValidator.ValidateXml(profileXml);
			                       		}
			                       		catch (Exception e)
			                       		{
			                       			throw new InvalidXMLDataException(e.Message);
			                       		} 
			                       
			                       		decimal retID;
			                       		// A unique-key violation is reported as a duplicate
			                       		// profile; any other SqlException goes on as it is.
			                       		try
			                       		{
			                       			retID = BLL.Profiles.RegisterProfile(certificateName, requestId, name, profileXml,
			                       			                                     validationErrCode, hwVersion,
			                       			                                     profileNumber, profileVersion, true);
			                       		}
			                       		catch (SqlException e) 
			                       		{
			                       			// SQL Server error 2627 is a PRIMARY KEY or UNIQUE
			                       			// constraint violation and 2601 is a duplicate key in
			                       			// a unique index; only these two are mapped to
			                       			// ProfileAlreadyExistException.
			                       			if (e.Number != 2627 && e.Number != 2601)
			                       				throw;
			                       			// The message key is number.version.hardware version,
			                       			// so profile 3, version 1 on hardware 2 gives "3.1.2".
			                       			throw new ProfileAlreadyExistException(profileNumber + "." + profileVersion + "." + hwVersion); 
			                       		}
			                       
			                       		// The decimal id from RegisterProfile is returned in its
			                       		// string form.
			                       		return new CompositeType
			                       		       	{
			                       		       		RequestId = requestId,
			                       		       		ReturnValue = retID.ToString()               
			                       		       	};
			                       
			                       });

		}

        [WebGet]
        public ProfileListCompositeType GetProfileList(bool activeOnly)
        {
			return TimedLog.Return(requestId, "ProfileRequests.GetProfileList", new { activeOnly }, () =>
			                       {
			                       		// When activeOnly is true, BLL is asked only for active
			                       		// profiles; when false, it is asked for all of them.
			                       		List<Common.Entities.spDMLGetProfilesListResult> ProfileRes = BLL.Profiles.GetProfiles(certificateName, requestId, activeOnly ? BLL.Profiles.ProfileFilter.ShowActive : BLL.Profiles.ProfileFilter.ShowAll);
			
			                       		ProfileListCompositeType ret = new ProfileListCompositeType();

			                       		foreach (var item in ProfileRes.Select(item => new Profile(item.ProfileID,item.ProfileName,item.ProfileVersionParameter,item.Active)))
			                       			ret.Profiles.Add(item);
			
			                       		return ret;
			                       });
        }

        
        [WebGet]
        public CompositeType ProfileActivate(int id)
        {
			return TimedLog.Return(requestId, "ProfileRequests.ProfileActivate", new { id }, () =>
			                       {
			                       		int activated = BLL.Profiles.ActivateProfile(certificateName, requestId, id);
			
			                       		// Only a zero result passes; any other value is reported
			                       		// as a missing profile, so the ReturnValue sent back is
			                       		// always "0".
			                       		if (activated != 0)
			                       			throw new NoSuchProfileException(id);

			                       		return new CompositeType
					                       {
					                       		ReturnValue = activated.ToString(),
					                       		RequestId = requestId
					                       };
			                       });
        }

        
        [WebGet]
        public CompositeType ProfileDeactivate(int id)
        {
			return TimedLog.Return(requestId, "ProfileRequests.ProfileDeactivate", new { id }, () =>
			                       {
			                       		int deactivated = BLL.Profiles.DeactivateProfile(certificateName, requestId, id);
			                       		// As with activation, zero is the only accepted result and
			                       		// becomes the ReturnValue; anything else throws
			                       		// NoSuchProfileException.
			                       		if (deactivated != 0)
			                       			throw new NoSuchProfileException(id);
	
			                       		return new CompositeType
					                       {
					                       		ReturnValue = deactivated.ToString(),
					                       		RequestId = requestId
					                       };
			                       });
        }

        
        [WebGet]
        public ProfileCompositeType GetProfileData(int id)
        {
			return TimedLog.Return(requestId, "ProfileRequests.GetProfileData", new { id }, () =>
			                       {
			                       		spDMLGetProfileDataResult profile = BLL.Profiles.GetProfileData(certificateName, requestId, id);

			                       		// A null lookup result means the id is unknown and is
			                       		// reported as an exception rather than as an empty
			                       		// profile.
			                       		if (profile == null)
			                       			throw new NoSuchProfileException(id);

			                       		ProfileCompositeType ret = new ProfileCompositeType(profile.ProfileID,
			                       		                                                    profile.ProfileName,
			                       		                                                    profile.ProfileVersionParameter,
			                       		                                                    profile.ProfileData.ToString());

			                       		return ret;

			                       });
        }

        
        [WebGet]
        public CompositeType OTAWriteUnitProfile(int unitId, int profileId)
        {
			return TimedLog.Return(requestId, "Profiles.OTAWriteUnitProfile", new { unitId, profileId }, () =>
			                       {
			                       		// Delegates to the array overload with one id. For a
			                       		// single unit, that overload throws instead of adding
			                       		// error tokens when the unit does not exist or, on version
			                       		// 500, has no firmware version; the first inserted row's
			                       		// TaskId is then returned.
			                       		BulkInsertCompositeType<UplinkTask> result = OTAWriteUnitProfile(new[] { unitId }, profileId);

			                       		var ret = new CompositeType { RequestId = requestId,
			                       		                              	TaskId = new Guid?[] { result.InsertedRows[0].TaskId } };
			                       		return ret;
			                       });
        }

        
        [WebGet]
        public BulkInsertCompositeType<UplinkTask> OTAWriteUnitProfile(int[] unitIds, int profileId)
        {
			return TimedLog.Return(requestId, "Profiles.OTAWriteUnitProfile", new { profileId, unitIds }, () =>
			                       {
			                       		// The profile is looked up before any unit is examined, so
			                       		// an unknown profile fails the whole request.
			                       		spDMLGetProfileDataResult profile = BLL.Profiles.GetProfileData(certificateName, requestId, profileId);

			                       		if (profile == null)
			                       			throw new NoSuchProfileException(profileId);

			                       		// Only a single-unit request checks existence up front and
			                       		// throws; in a bulk request, missing units become error
			                       		// tokens in the result instead.
			                       		if (unitIds.Length == 1 && !BLL.CommonUtilities.IsUnitExist(certificateName, requestId, unitIds[0]))
			                       			throw new NoSuchUnitIDException(unitIds[0]);

			                       		int commonDeviceVersion = BLL.PackageOperations.GetCommonDeviceVersionOfDevices(unitIds);
						// The units' common device version must be 500 or 600; any other value
						// throws before any task is created.
						if (commonDeviceVersion != 500 && commonDeviceVersion != 600)
							throw new UnsupportedDeviceVersionException(commonDeviceVersion);

                                        int[] nonExistentDtvIDs = BLL.PackageOperations.GetNonexistentDeviceIDs(unitIds); //get all non-existend dtv ids

												//get all existent dtv ids
			                       		var existentDtvIds = BLL.PackageOperations.GetDevices(unitIds.Except(nonExistentDtvIDs).ToArray());
			                       		// Existing units whose SoftwareVersion is null; only the
			                       		// 500 branch uses them, turning each into an error token.
			                       		IEnumerable<Device> vDevices = from device in existentDtvIds where device.SoftwareVersion.HasValue == false select device;
			                       		IEnumerable<TaskToken> newNonExistentTasks = from id in nonExistentDtvIDs select new TaskToken(id, "Unit id #" + id + " does not exist");
			
			                       		IEnumerable<TaskToken> tasks;
			
			                       		//on firmware version 5, we need to know whether the unit is new or old in order to create the correct task.
			                       		if (commonDeviceVersion == 500)
			                       		{
			                       			// On 500, a unit without a firmware version gets an
			                       			// error token and no task, because both version lists
			                       			// below require SoftwareVersion to have a value.
			                       			newNonExistentTasks = newNonExistentTasks.Concat(from d in vDevices select new TaskToken(int.Parse(d.ID), "Firmware version does not exist for unit id #" + d.ID));
			
			                       			if (unitIds.Length == 1 && vDevices.Count() > 0)
			                       				throw new MissingFirmwareVersionsException(ExtensionMethods.ToInts(from device in vDevices select device.ID));
			
			                       			// IsNewVersion splits the units that have a firmware
			                       			// version into new and old lists of string ids; these
			                       			// LINQ queries are deferred and re-run each time Any
			                       			// or Contains enumerates them.
			                       			IEnumerable<string> newVersion = from d in existentDtvIds
			                       			                                 where d.SoftwareVersion.HasValue && BLL.Profiles.IsNewVersion(d.SoftwareVersion.Value)
			                       			                                 select d.ID;
			
			                       			IEnumerable<string> oldVersion = from d in existentDtvIds
			                       			                                 where d.SoftwareVersion.HasValue && !BLL.Profiles.IsNewVersion(d.SoftwareVersion.Value)
			                       			                                 select d.ID;
			
			
			                       			// Tasks are created only for the units with a
			                       			// firmware version, the new and old version lists.
			                       			tasks = BLL.Profiles.CreateWriteProfileTasks(profileId, ExtensionMethods.ToInts(newVersion.Concat(oldVersion)).ToArray(), true);
			                       			// Each list gets its own write call, with true for new
			                       			// versions and false for old. Each call receives only
			                       			// the tasks whose UnitID string appears in that list,
			                       			// and an empty list skips its call.
			                       			if (newVersion.Any())
			                       				BLL.Profiles.WriteV5ProfileToUnits(profileId, true, tasks.Where((token) => newVersion.Contains(token.UnitID.ToString())));
			                       			if (oldVersion.Any())
			                       				BLL.Profiles.WriteV5ProfileToUnits(profileId, false, tasks.Where((token) => oldVersion.Contains(token.UnitID.ToString())));
			                       		}
			                       		else //firmware version 6
			                       		{
			                       			// On generation 6, tasks are written to all existing
			                       			// units together, with no new/old split.
			                       			tasks = BLL.Profiles.CreateWriteProfileTasks(profileId, unitIds.Except(nonExistentDtvIDs).ToArray(), false);
			                       			// Writes all created tasks in one call, including
			                       			// those for existing units whose SoftwareVersion is
			                       			// null.
			                       			BLL.Profiles.WriteV6ProfileToUnits(profileId, tasks);
			                       		}
			
			                       		// Error tokens go after the created tasks because the
			                       		// BulkInsertCompositeType counters count failures
			                       		// backwards from the end and stop at the first token with
			                       		// no Error. For example, two error-free tasks followed by
			                       		// one missing unit give "2 succeeded, 1 Failed".
			                       		return new BulkInsertCompositeType<MelnoLia.Contracts.ContractTypes.UplinkTask>(
			                       			tasks.Concat(newNonExistentTasks).ToArray(),
			                       			requestId,
			                       			ListConverters.TaskTokenArrayToUplinkDataTaskArray);
			                       });
		}

        
        [WebGet]
        public CompositeType OTAGetUnitProfileVersion(int unitId)
        {
                throw new FunctionNotImplementedException("OTAGetUnitProfileVersion(int unitId)");
        }
	}
}
