/*
 * Tests the profile service: registering event-tree profiles, validating their fields, toggling
 * their active flag, reading them back and queuing uploads of a profile to units. Profiles get a
 * random number and hardware value, so tests seldom collide on the unique key of number, version
 * and hardware, and units get IDs from a fresh prefix. Upload tests drain UplinkQueue first and
 * then read each batch with Next(), checking the ProfileUploadTaskMessage or VspUploadTaskMessage
 * it holds.
 */
using System;
using System.Linq;
using System.ServiceModel;
using MelnoLia;
using SOLRINEX.Framework.Protocol.App.Messages.Unit.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// In the same xUnit collection as the parameter tests, so their use of UplinkQueue is never
    /// interleaved.
    /// </summary>
    [Collection("uplink queue")]
    public class ProfileServiceTests
    {
        /// <summary>
        /// A well-formed event tree with two Event children, one without a Name;
        /// GetProfileData_AnswersTheProfileWithItsXml reads both back.
        /// </summary>
        const string Xml = "<EventTree><Event Name=\"speeding\" /><Event /></EventTree>";
        static readonly Random random = new Random();

        /// <summary>
        /// Returns a number from 1 to 998, as Random.Next excludes its upper bound; the lock
        /// serialises access to the shared Random, which is not thread-safe.
        /// </summary>
        static int NewNumber()
        {
            lock (random) return random.Next(1, 999);
        }

        /// <summary>
        /// Registers a profile named "profile N" in process and parses the new profile ID from
        /// ReturnValue; version and hardware default to 1.
        /// </summary>
        static int Register(int number, int version = 1, int hw = 1) =>
            int.Parse(new ProfileRequests().ProfileRegister("profile " + number, Xml, hw, number, version).ReturnValue);

        static FaultException<ServiceFault> Fault(Action<IProfiles> call) =>
            Assert.Throws<FaultException<ServiceFault>>(() => call(CoreWorld.Client<IProfiles>("ProfileRequests")));

        [Fact]
        public void ProfileRegister_StoresTheProfileWithItsValidation_AndRefusesTheSameNumberVersionAndHardware()
        {
            int number = NewNumber(), hw = random.Next(100, 250);
            // Registered through the client; the stored row's DataChecksum then reads 1, and a
            // second registration with the same hardware, number and version faults with
            // UniqueKeyViolation even under another name.
            int id = int.Parse(CoreWorld.Client<IProfiles>("ProfileRequests").ProfileRegister("speed", Xml, hw, number, 3).ReturnValue);
            Assert.Equal(1, CoreWorld.Scalar("SELECT DataChecksum FROM Profiles WHERE ProfileID = @p0", id));
            Assert.Equal(ServiceFaultType.UniqueKeyViolation, Fault(s => s.ProfileRegister("again", Xml, hw, number, 3)).Detail.FaultType);
        }

        [Fact]
        public void ProfileRegister_ChecksNameNumberVersionAndXml()
        {
            // Each call faults: a name that is null, empty or over 255 characters, a number
            // outside 1 to 999, a version above 9, and XML that does not parse; the last assert
            // shows no row named n was stored.
            Assert.StartsWith("Profile name can't be null", Fault(s => s.ProfileRegister(null, Xml, 1, 1, 1)).Detail.Message);
            Assert.StartsWith("Profile name can't be empty", Fault(s => s.ProfileRegister("", Xml, 1, 1, 1)).Detail.Message);
            Assert.StartsWith("Profile name can't be longer than 255", Fault(s => s.ProfileRegister(new string('n', 256), Xml, 1, 1, 1)).Detail.Message);
            Assert.StartsWith("Profile number must be between 1 and 999", Fault(s => s.ProfileRegister("n", Xml, 1, 1000, 1)).Detail.Message);
            Assert.StartsWith("Profile version must be between zero and 9", Fault(s => s.ProfileRegister("n", Xml, 1, 1, 10)).Detail.Message);
            Assert.StartsWith("Invalid XML data", Fault(s => s.ProfileRegister("n", "<EventTree>", 1, 1, 1)).Detail.Message);
            Assert.Equal(0L, Convert.ToInt64(CoreWorld.Scalar("SELECT COUNT(*) FROM Profiles WHERE ProfileName = 'n'")));
        }

        [Fact]
        public void ActivateDeactivateAndList_FollowTheProfilesActiveFlag()
        {
            int id = Register(NewNumber(), 4, random.Next(100, 250));
            var service = new ProfileRequests();
            // After deactivation the profile is missing from the active-only list but still listed
            // with Active false in the full one; activation restores it.
            service.ProfileDeactivate(id);
            Assert.DoesNotContain(id, service.GetProfileList(true).Profiles.Select(p => p.ID));
            Assert.False(service.GetProfileList(false).Profiles.Single(p => p.ID == id).Active);
            service.ProfileActivate(id);
            Assert.Contains(id, CoreWorld.Client<IProfiles>("ProfileRequests").GetProfileList(true).Profiles.Select(p => p.ID));
            // -id serves as an ID no registered profile has, so both calls fault with
            // NoSuchProfile.
            Assert.Equal(ServiceFaultType.NoSuchProfile, Fault(s => s.ProfileActivate(-id)).Detail.FaultType);
            Assert.Equal(ServiceFaultType.NoSuchProfile, Fault(s => s.ProfileDeactivate(-id)).Detail.FaultType);
        }

        [Fact]
        public void GetProfileData_AnswersTheProfileWithItsXml_OrNoSuchProfile()
        {
            int number = NewNumber(), hw = random.Next(100, 250);
            int id = Register(number, 2, hw);
            var data = CoreWorld.Client<IProfiles>("ProfileRequests").GetProfileData(id);
            // Version is formatted as number.version.hardware; for number 57 and hardware 130 it
            // reads 57.2.130.
            Assert.Equal(new object[] { id, "profile " + number, number + ".2." + hw }, new object[] { data.ID, data.Name, data.Version });
            Assert.Equal(2, System.Xml.Linq.XElement.Parse(data.Data).Elements("Event").Count());
            Assert.Equal(ServiceFaultType.NoSuchProfile, Fault(s => s.GetProfileData(-id)).Detail.FaultType);
        }

        [Fact]
        public void OTAWriteUnitProfile_ForOneUnit_QueuesItsUpload_OrFaultsForAnUnknownOrVersionlessUnit()
        {
            UplinkQueue.Drain();
            int id = Register(NewNumber(), 1, random.Next(100, 250));
            int prefix = CoreWorld.NewPrefix();
            int unit = CoreWorld.AddUnit(prefix * 10 + 1, 500, 5400), bare = CoreWorld.AddUnit(prefix * 10 + 2, 500, null);

            // For a unit with version 5400 one upload is queued, whose TaskId is the first entry
            // of result.TaskId and whose IsNew is true.
            var result = new ProfileRequests().OTAWriteUnitProfile(unit, id);
            var upload = (ProfileUploadTaskMessage)UplinkQueue.Next().Single();
            Assert.Equal(new object[] { result.TaskId[0], unit, true }, new object[] { upload.TaskId, upload.UnitId, upload.IsNew });
            Assert.Equal(ServiceFaultType.NoSuchUnitID, Fault(s => s.OTAWriteUnitProfile(prefix * 10 + 3, id)).Detail.FaultType);
            // A unit without a cached version faults with a message naming the unit.
            Assert.Contains(bare.ToString(), Fault(s => s.OTAWriteUnitProfile(bare, id)).Detail.Message);
        }

        [Fact]
        public void OTAWriteUnitsProfile_SplitsV5UnitsNewAndOld_AndCountsTheUnitsThatGetNoUpload()
        {
            UplinkQueue.Drain();
            int id = Register(NewNumber(), 1, random.Next(100, 250));
            int prefix = CoreWorld.NewPrefix();
            int newer = CoreWorld.AddUnit(prefix * 10 + 1, 500, 5400), older = CoreWorld.AddUnit(prefix * 10 + 2, 500, 5300), bare = CoreWorld.AddUnit(prefix * 10 + 3, 500, null);

            // With the array overload, unknown or versionless units do not fault the call but get
            // a row carrying an ErrorMessage.
            var result = CoreWorld.Client<IProfiles>("ProfileRequests").OTAWriteUnitProfile(new[] { newer, older, bare, prefix * 10 + 4 }, id);

            Assert.Equal(new[] { newer, older }, result.InsertedRows.Where(r => string.IsNullOrEmpty(r.ErrorMessage)).Select(r => r.UnitId).OrderBy(u => u));
            Assert.Equal(new[] { bare, prefix * 10 + 4 }, result.InsertedRows.Where(r => !string.IsNullOrEmpty(r.ErrorMessage)).Select(r => r.UnitId).OrderBy(u => u));
            // Two succeed (newer and older) and two fail (bare and the ID never added).
            Assert.Equal(new[] { 2, 2 }, new[] { result.SucceededInserts, result.FaildInserts });
            // Each upload arrives as its own batch: the 5400 unit first with IsNew true, then the
            // 5300 unit with IsNew false.
            var first = (ProfileUploadTaskMessage)UplinkQueue.Next().Single();
            var second = (ProfileUploadTaskMessage)UplinkQueue.Next().Single();
            Assert.Equal(new object[] { newer, true, older, false }, new object[] { first.UnitId, first.IsNew, second.UnitId, second.IsNew });
        }

        [Fact]
        public void OTAWriteUnitsProfile_OfV6Units_QueuesOneSend_ForTheExistingUnits()
        {
            UplinkQueue.Drain();
            int id = Register(NewNumber(), 1, random.Next(100, 250));
            int prefix = CoreWorld.NewPrefix();
            // Units added with 600 succeed even when added with null in the version place, unlike
            // bare above; only the third ID, never added, fails.
            int a = CoreWorld.AddUnit(prefix * 10 + 1, 600, null), b = CoreWorld.AddUnit(prefix * 10 + 2, 600, 6100);
            var result = new ProfileRequests().OTAWriteUnitProfile(new[] { a, b, prefix * 10 + 3 }, id);
            Assert.Equal(new[] { 2, 1 }, new[] { result.SucceededInserts, result.FaildInserts });
            // One batch holds a VspUploadTaskMessage per existing unit, with task IDs in the order
            // of the first two result rows.
            Assert.Equal(result.InsertedRows.Take(2).Select(r => r.TaskId), UplinkQueue.Next().Cast<VspUploadTaskMessage>().Select(m => m.TaskId));
        }

        [Fact]
        public void OTAGetUnitProfileVersion_AndOTAUnitShutDown_AreNotImplemented()
        {
            // Both calls fault with a fixed not-implemented message naming the function.
            Assert.Equal("Function OTAGetUnitProfileVersion(int unitId) is not implemented", Fault(s => s.OTAGetUnitProfileVersion(1)).Detail.Message);
            Assert.Equal("Function OTAUnitShutDown(int unitId) is not implemented", Fault(s => s.OTAUnitShutDown(1)).Detail.Message);
        }
    }
}
