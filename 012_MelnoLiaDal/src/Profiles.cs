/*
 * Data access for device profiles. Each method except the last resolves the CoreDB database
 * through Enterprise Library, opens a fresh ProfilesDataContext on its connection string and calls
 * one stored procedure, passing the caller's certificate name and request ID through unchanged;
 * nothing is kept between calls. CreateWriteProfileTasks instead writes one uplink task per unit
 * through BulkInsertManager and returns the task IDs so the caller can follow them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MelnoLia.Common.Entities;
using MelnoLia.Common.Contracts;
using System.Xml.Linq;
using SOLRINEX.Framework.Protocol.App.Interface;
using System.Diagnostics.Contracts;
using MelnoLia.Common.Entities.BulkTables;
using Microsoft.Practices.EnterpriseLibrary.Data;


namespace MelnoLia.Dal
{
    public static class Profiles
    {
        private const string DBName = "CoreDB";

        public static decimal RegisterProfile(string certificateName, Guid requestId, string Name, XElement profileXML, int Checksum, byte HWVersion, int ProfileNumber, int ProfileVersion, bool isActive)
        {

            var db = DatabaseFactory.CreateDatabase(DBName);
            var entitiesContext = new ProfilesDataContext(db.ConnectionString);

            // HWVersion is taken sixth here but passed last to the procedure, so the two orders
            // must be kept in step when either signature changes.
            var res = entitiesContext.spDMLRegisterProfile(certificateName, requestId, Name, profileXML, Checksum, ProfileNumber, ProfileVersion, isActive, HWVersion);

            // First throws if the procedure returns no row, and Value throws if the returned
            // ProfileID is null.
            return res.First().ProfileID.Value;
        }

        public static List<spDMLGetProfilesListResult> GetProfiles(string certificateName, Guid requestId, int activeOnly)
        {
            var db = DatabaseFactory.CreateDatabase(DBName);
            var entitiesContext = new ProfilesDataContext(db.ConnectionString);

            var res = entitiesContext.spDMLGetProfilesList(certificateName, requestId, activeOnly);

            // ToList runs the query and copies the rows before the method returns.
            return res.ToList();

        }

        public static int DeactivateProfile(string certificateName, Guid requestId, int profileId)
        {
            var db = DatabaseFactory.CreateDatabase(DBName);
            var entitiesContext = new ProfilesDataContext(db.ConnectionString);

            return entitiesContext.spDMLProfileDeactivate(certificateName, requestId, profileId);

        }

        public static int ActivateProfile(string certificateName, Guid requestId, int profileId)
        {
            var db = DatabaseFactory.CreateDatabase(DBName);
            var entitiesContext = new ProfilesDataContext(db.ConnectionString);

            return entitiesContext.spDMLProfileActivate(certificateName, requestId, profileId);

        }

        public static spDMLGetProfileDataResult GetProfileData(string certificateName, Guid requestId, int profileId)
        {
            var db = DatabaseFactory.CreateDatabase(DBName);
            var entitiesContext = new ProfilesDataContext(db.ConnectionString);

            var res = entitiesContext.spDMLGetProfileData(certificateName, requestId, profileId);

            // Returns null when the procedure yields no row.
            return res.FirstOrDefault();
        }

        public static TaskToken[] CreateWriteProfileTasks(int profileVersion, int[] unitIDs, bool isV5)
        {
            var uplinkTasksTable = new BulkInsertManager<UplinkTasksRow>(new UplinkTasksDataTable());

            // ToArray fixes the GUIDs once; a lazy Select would make new GUIDs on each
            // enumeration, so the returned tokens would not match the inserted rows. A null array
            // throws from Select, and an empty one returns an empty array.
            var tokens = unitIDs.Select(unitID => new TaskToken(unitID, Guid.NewGuid())).ToArray();

            foreach (var token in tokens)
            {
                UplinkTasksRow taskRow = uplinkTasksTable.NewRow();

                taskRow.UnitId = token.UnitID;
                taskRow.Status = (short)eTaskStatus.New;
                // The profile version is stored as four bytes in machine byte order; version 3
                // becomes 03 00 00 00 on little-endian hardware.
                taskRow.Data = BitConverter.GetBytes(profileVersion);
                taskRow.StatusChangeTime = DateTime.Now;
                taskRow.TaskId = token.TaskID;
                // The isV5 flag alone chooses between the two write-request task types.
                taskRow.TaskType = (short)(isV5 ? eDNMCommand.DL_CPM_Configuration_Write_Req_ITEM_LIST__4_ : eDNMCommand.DL_CPM_Profile_Write_Req__73_);
                taskRow.TotalPackets = 0;
                taskRow.PacketsCompleted = 0;
                taskRow.RetryCounter = 0;
                taskRow.RetryDelayed = false;

                uplinkTasksTable.AddDataRow(taskRow);
            }

            uplinkTasksTable.WriteToDb();

            return tokens;
        }
    }
}
