/*
 * Tests the vehicle and OU business calls against the central database. Each test gets a new
 * CentralWorld, so OU, user and type ids are its own and names carry a random tag. Create stores a
 * vehicle through the parameter overload of CreateVehicle. NewVehicle builds an unsaved spVehicle
 * through VehicleWF.GetVehicle for the object overload, by default with unit "NO UNIT", inactive
 * and of the world's type. Failures are checked by the ErrorCode that Code pulls from
 * SOLRINEXBaseException. Rows that the API does not set, such as trips, keys and some vehicle
 * columns, are written and read back with plain SQL through CentralWorld.
 */
using System;
using System.Linq;
using SOLRINEX.Common.Base;
using SOLRINEX.EntitiesManagment.Common.Entities;
using SOLRINEX.EntitiesManagment.Services;
using SOLRINEX.EntitiesManagmentWF;
using Xunit;

namespace Tests
{
    public class EntitiesManagmentTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test seeds its own
        /// world.
        /// </summary>
        readonly CentralWorld w = new CentralWorld();

        spVehicle NewVehicle(int ou, string label, string unit = "NO UNIT", int? driver = null, bool active = false, string plate = null, string vin = null, int? type = null)
        {
            // type falls back to the world's vehicle type only when null, so the validation test
            // can pass -1 through unchanged.
            var v = VehicleWF.GetVehicle(null, ou, label, unit, active, driver, false, plate, type ?? w.TypeId, vin, null, null, DateTime.Now);
            return v;
        }

        /// <summary>
        /// Every vehicle made here has unit N, is active and has the world's type; only OU, label
        /// and driver vary.
        /// </summary>
        spVehicle Create(int ou, string label, int? driver = null) =>
            EMVehicle.CreateVehicle(ou, label, w.Unit("N"), true, driver, true, w.TypeId, null, null, null, null, false, false);

        /// <summary>
        /// Assert.Throws requires exactly SOLRINEXBaseException, so a subclass would fail the
        /// assertion rather than yield a code.
        /// </summary>
        static int Code(Action action) => Assert.Throws<SOLRINEXBaseException>(action).ErrorCode;

        [Fact]
        public void GetOrganizationalUnit_MatchesNamesByEachFilter_WithTheirPathsFromTheRoot()
        {
            var emou = new EMOU();
            // "rth" plus the tag is contained only in North's name. OUPath lists the names from
            // the root, joined by '>'.
            Assert.Equal(new[] { "Fleet" + w.Tag + ">North" + w.Tag }, emou.GetOrganizationalUnit("rth" + w.Tag, EMOU.Filter.Contains).Select(o => o.OUPath));
            Assert.Equal(new[] { w.South }, emou.GetOrganizationalUnit("South" + w.Tag, EMOU.Filter.StartsWith).Select(o => o.Id));
            // All five OUs of the world end with the tag: Fleet, North, South, East and West.
            Assert.Equal(5, emou.GetOrganizationalUnit(w.Tag, EMOU.Filter.EndsWith).Count);
            // Dropping the first character of the tag leaves a prefix that North's name does not
            // start with, so nothing is found.
            Assert.Empty(emou.GetOrganizationalUnit("North" + w.Tag.Substring(1), EMOU.Filter.StartsWith));
        }

        [Fact]
        public void CreateVehicle_WithFields_StoresTheVehicleAndReturnsItWithItsType()
        {
            // Make and year are asserted from the world's vehicle type (Volvo, 2020), not from
            // anything passed here.
            spVehicle v = EMVehicle.CreateVehicle(w.North, "Truck", w.Unit("N"), true, w.Dana, true, w.TypeId, "11-222-33", null, true, 1500, false, false);
            Assert.True(v.Id > 0);
            Assert.Equal(new object[] { w.North, "Truck", w.Unit("N"), true, w.Dana, "Volvo", 2020, true, 1500 }, new object[] { v.OU_Id, v.Name, v.Unit_Id, v.Active, v.Default_Driver_Id, v.Make, v.Year, v.Identification_key, v.Installation_Milage });
        }

        [Fact]
        public void CreateVehicle_FromAVehicle_Stores_AndRefusesADriverTiedToAnotherVehicleWhenUnassigning()
        {
            spVehicle first = Create(w.North, "First", w.Dana);
            // The object overload with the last flag false stores Second even though Dana already
            // drives First.
            spVehicle v = EMVehicle.CreateVehicle(NewVehicle(w.North, "Second", driver: w.Dana), false, false);
            Assert.Equal("Second", EMVehicle.GetVehicle(v.Id).Name);
            // The same call with the last flag true is refused with 1012.
            Assert.Equal(1012, Code(() => EMVehicle.CreateVehicle(NewVehicle(w.North, "Third", driver: w.Dana), false, true)));
        }

        [Fact]
        public void DeleteVehicle_RemovesIt_UnlessKeepingItsDriverAssociationOrItHasDrivingData()
        {
            spVehicle withDriver = Create(w.North, "Driven", w.Dana);
            // With the first flag true, a vehicle that has a driver is refused with 1002. With
            // false it is deleted, and reading it afterwards gives 1000.
            Assert.Equal(1002, Code(() => EMVehicle.DeleteVehicle(withDriver.Id, true)));
            EMVehicle.DeleteVehicle(withDriver.Id, false);
            Assert.Equal(1000, Code(() => EMVehicle.GetVehicle(withDriver.Id)));

            spVehicle withTrips = Create(w.North, "Tripped");
            // A single trip row is enough to block deletion with 1001.
            CentralWorld.Exec("INSERT INTO Trips (Vehicle_Id) VALUES (@p0)", withTrips.Id);
            Assert.Equal(1001, Code(() => EMVehicle.DeleteVehicle(withTrips.Id, true)));
            // A missing id gives the same 1000 as reading a deleted vehicle.
            Assert.Equal(1000, Code(() => EMVehicle.DeleteVehicle(-1, false)));
        }

        [Fact]
        public void GetVehicleTypeID_FindsTheTypeByMakeModelAndYear()
        {
            Assert.Equal(w.TypeId, EMVehicle.GetVehicleTypeID("Volvo", "FH" + w.Tag, 2020));
            // A year that does not match gives 1006, the same code CreateVehicle gives below for
            // an unknown type.
            Assert.Equal(1006, Code(() => EMVehicle.GetVehicleTypeID("Volvo", "FH" + w.Tag, 2019)));
        }

        [Fact]
        public void GetVehicle_ReturnsTheStoredVehicle_WhichClonesWithEveryColumn()
        {
            spVehicle v = Create(w.North, "Tanker");
            Assert.Equal("FH" + w.Tag, EMVehicle.GetVehicle(v.Id).Model);
            // These columns are set by SQL because the create call does not take them; Clone must
            // carry them into the copy.
            CentralWorld.Exec("UPDATE Vehicles SET Accumulating_Milage = 420, Tree_Description = 'tree', VehiclePereference = 3 WHERE Id = @p0", v.Id);
            var copy = (spVehicle)EMVehicle.GetVehicle(v.Id).Clone();
            Assert.Equal(new object[] { v.Id, 420, "tree", 3 }, new object[] { copy.Id, copy.Accumulating_Milage, copy.Tree_Description, copy.VehiclePereference });
        }

        [Fact]
        public void GetListVehicleByOU_ListsOnlyThatOUsVehicles()
        {
            Create(w.North, "A");
            Create(w.North, "B");
            Create(w.Fleet, "C");
            // C sits in Fleet, North's parent, and is left out, so a parent's vehicles are not
            // listed under a child.
            Assert.Equal(new[] { "A", "B" }, EMVehicle.GetListVehicleByOU(w.North).Select(v => v.Name));
            Assert.Empty(EMVehicle.GetListVehicleByOU(w.South));
        }

        [Fact]
        public void UpdateVehicle_SavesTheChanges_AndAnOUChangeMovesTheVehicleWithItsDriverAndKeys()
        {
            spVehicle v = Create(w.Fleet, "Bus", w.Ron);
            // The key starts in Fleet, like Ron and the vehicle, so that the move below can be
            // seen in both rows.
            CentralWorld.Exec("INSERT INTO Dallas_Keys (Key_Code, OU_Id, Vehicle_Id) VALUES ('K1', @p0, @p1)", w.Fleet, v.Id);
            v.Name = "Coach";
            v.OU_Id = w.North;
            EMVehicle.UpdateVehicle(v, moveDriver: true, moveKey: true, moveDriveToNewOU: true);
            Assert.Equal("Coach", EMVehicle.GetVehicle(v.Id).Name);
            Assert.Equal(w.North, EMVehicle.GetVehicle(v.Id).OU_Id);
            // Scalar returns a boxed int, and Assert.Equal compares it to the int id through
            // Equals.
            Assert.Equal(w.North, CentralWorld.Scalar("SELECT OU_Id FROM Users WHERE Id = @p0", w.Ron));
            Assert.Equal(w.North, CentralWorld.Scalar("SELECT OU_Id FROM Dallas_Keys WHERE Vehicle_Id = @p0", v.Id));
        }

        [Fact]
        public void UpdateVehicle_WithDriverUnassignment_RefusesADriverOfAnotherVehicle()
        {
            Create(w.North, "Other", w.Eli);
            spVehicle v = Create(w.North, "Mine", w.Dana);
            v.Default_Driver_Id = w.Eli;
            // Eli already drives Other, so assigning him here with unAssignDriver set is refused
            // with 1012.
            Assert.Equal(1012, Code(() => EMVehicle.UpdateVehicle(v, unAssignDriver: true)));
            v.Default_Driver_Id = w.Dana;
            // Dana is this vehicle's own driver, so the same call saves.
            EMVehicle.UpdateVehicle(v, unAssignDriver: true);
            Assert.Equal(w.Dana, EMVehicle.GetVehicle(v.Id).Default_Driver_Id);
        }

        [Fact]
        public void MoveVehicle_MovesDriverAndKeysWhenAsked_OnlyForADriverOfTheRootOU()
        {
            spVehicle v = EMVehicle.CreateVehicle(w.North, "Mover", w.Unit("N"), true, w.Dana, true, w.TypeId, "P-1", null, null, null, false, false);
            CentralWorld.Exec("INSERT INTO Dallas_Keys (Key_Code, OU_Id, Vehicle_Id) VALUES ('K2', @p0, @p1)", w.North, v.Id);
            v.OU_Id = w.South;
            // Dana belongs to North, not to the root Fleet, so moving her with the vehicle is
            // refused with 1013.
            Assert.Equal(1013, Code(() => EMVehicle.MoveVehicle(v, true, true)));

            // Putting Dana in the root OU lets the same move carry both her and key K2 to South.
            CentralWorld.Exec("UPDATE Users SET OU_Id = @p0 WHERE Id = @p1", w.Fleet, w.Dana);
            EMVehicle.MoveVehicle(v, true, true);
            Assert.Equal(w.South, EMVehicle.GetVehicle(v.Id).OU_Id);
            Assert.Equal(w.South, CentralWorld.Scalar("SELECT OU_Id FROM Users WHERE Id = @p0", w.Dana));
            Assert.Equal(w.South, CentralWorld.Scalar("SELECT OU_Id FROM Dallas_Keys WHERE Vehicle_Id = @p0", v.Id));
        }

        [Fact]
        public void UnAssignDriver_ClearsTheDriverFromTheOtherVehicleOnly()
        {
            spVehicle a = Create(w.North, "A", w.Dana);
            spVehicle b = Create(w.North, "B");
            // Naming the vehicle Dana already drives leaves her assigned there.
            EMVehicle.UnAssignDriver(a.Id, w.Dana);
            Assert.Equal(w.Dana, EMVehicle.GetVehicle(a.Id).Default_Driver_Id);
            // Naming another vehicle clears Dana from a.
            EMVehicle.UnAssignDriver(b.Id, w.Dana);
            Assert.Null(EMVehicle.GetVehicle(a.Id).Default_Driver_Id);
        }

        [Fact]
        public void CreateVehicle_ValidationRules_AnswerTheirCodes()
        {
            // Each call changes one thing from NewVehicle's defaults. Active with "NO UNIT" gives
            // 1011, OU -1 gives 1005, and a unit id that was never stored gives 1003.
            Assert.Equal(1011, Code(() => EMVehicle.CreateVehicle(NewVehicle(w.North, "x", active: true), false, false)));
            Assert.Equal(1005, Code(() => EMVehicle.CreateVehicle(NewVehicle(-1, "x"), false, false)));
            Assert.Equal(1003, Code(() => EMVehicle.CreateVehicle(NewVehicle(w.North, "x", unit: "X" + w.Tag), false, false)));
            // North requires a label, so a null label gives 1007. South requires a plate (1009),
            // and East, given only a plate, lacks its VIN (1008).
            Assert.Equal(1007, Code(() => EMVehicle.CreateVehicle(NewVehicle(w.North, null), false, false)));
            Assert.Equal(1009, Code(() => EMVehicle.CreateVehicle(NewVehicle(w.South, "x"), false, false)));
            Assert.Equal(1008, Code(() => EMVehicle.CreateVehicle(NewVehicle(w.East, "x", plate: "1"), false, false)));
            // West has no required field, yet this default vehicle still gives 1010.
            Assert.Equal(1010, Code(() => EMVehicle.CreateVehicle(NewVehicle(w.West, "x"), false, false)));
            Assert.Equal(1006, Code(() => EMVehicle.CreateVehicle(NewVehicle(w.North, "x", type: -1), false, false)));
            // Ron belongs to Fleet while the vehicle is in North, which gives 1004.
            Assert.Equal(1004, Code(() => EMVehicle.CreateVehicle(NewVehicle(w.North, "x", driver: w.Ron), false, false)));
            // East needs only a VIN, so no label is needed; unit S is a stored unit, which lets
            // the vehicle be active.
            Assert.True(EMVehicle.CreateVehicle(NewVehicle(w.East, null, vin: "VIN1", unit: w.Unit("S"), active: true), false, false).Id > 0);
        }
    }
}
