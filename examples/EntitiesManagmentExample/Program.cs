/*
 * Seeds a small OU tree (Fleet over North and South), two units, two drivers and a vehicle type
 * through direct SQL on one shared connection, then calls the EMOU and EMVehicle services against
 * that data and prints each outcome. Every seeded name carries a five-digit tag from the clock, so
 * rows of this run can be told apart from rows of earlier runs. The vehicle calls run in sequence
 * on the same two vehicles (create, read, update, move, unassign, delete), so each step works on
 * the state the previous one left, including two direct SQL changes made between them. Calls whose
 * outcome may be an error go through Try, which prints the service's error code instead of
 * stopping the run.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using SOLRINEX.Common.Base;
using SOLRINEX.EntitiesManagment.Common.Entities;
using SOLRINEX.EntitiesManagment.Services;

namespace EntitiesManagmentExample
{
    /// <summary>
    /// Creates an OU tree, units, drivers and a vehicle type in the central database (App.config names it),
    /// then runs each entities-management job in-process and prints the results.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The one connection Main opens before any seeding; Command binds every Exec and Insert to
        /// it, so neither works until Main has opened it, and it stays open for the whole run.
        /// </summary>
        static SqlConnection db;

        public static void Main()
        {
            // Last five digits of the clock's tick count, zero-padded: a tick count ending in
            // ...0001234 gives "01234". The OU filters further down use it to pick out this run's
            // rows.
            string tag = (DateTime.Now.Ticks % 100000).ToString("00000");
            db = new SqlConnection(ConfigurationManager.ConnectionStrings["SC2"].ConnectionString);
            db.Open();
            int fleet = Insert("INSERT INTO Organizational_Unit (Name, Is_Vehicle_Label_Required) VALUES (@p0, 1)", "Fleet" + tag);
            // The root OU points at itself, which needs the identity that only exists once the row
            // is inserted.
            Exec("UPDATE Organizational_Unit SET Root_OU = Id WHERE Id = @p0", fleet);
            // @p0 fills both Parent_Id and Root_OU, so North sits directly under Fleet with Fleet
            // as its root.
            int north = Insert("INSERT INTO Organizational_Unit (Parent_Id, Root_OU, Name, Is_Vehicle_Label_Required) VALUES (@p0, @p0, @p1, 1)", fleet, "North" + tag);
            // Unlike Fleet and North, South requires a registration plate rather than a vehicle
            // label; the plate-less creation further down relies on this.
            int south = Insert("INSERT INTO Organizational_Unit (Parent_Id, Root_OU, Name, Is_Registration_Plate_Required) VALUES (@p0, @p0, @p1, 1)", fleet, "South" + tag);
            // No identity is read back: the vehicle calls take the text ids N+tag and S+tag.
            Exec("INSERT INTO Units (U_Id, U_Version, U_Active) VALUES (@p0, 500, 1), (@p1, 600, 1)", "N" + tag, "S" + tag);
            // Dana belongs to North and Eli to Fleet; the driver and move steps further down
            // depend on this split.
            int dana = Insert("INSERT INTO Users (OU_Id, Name) VALUES (@p0, 'Dana')", north);
            int eli = Insert("INSERT INTO Users (OU_Id, Name) VALUES (@p0, 'Eli')", fleet);
            int truck = Insert("INSERT INTO Vehicle_types (Make, Model, Year) VALUES ('Volvo', @p0, 2020)", "FH" + tag);
            Console.WriteLine("Created OUs Fleet{0} ({1}) > North{0} ({2}), South{0} ({3}); units N{0}, S{0}; drivers Dana ({4}), Eli ({5})", tag, fleet, north, south, dana, eli);

            var emou = new EMOU();
            foreach (EMOU.Filter filter in Enum.GetValues(typeof(EMOU.Filter)))
            {
                // StartsWith searches "North", EndsWith the bare tag, and every other filter
                // "th"+tag, which is contained in both North{tag} and South{tag}.
                string text = filter == EMOU.Filter.StartsWith ? "North" : filter == EMOU.Filter.EndsWith ? tag : "th" + tag;
                Console.WriteLine("EMOU.GetOrganizationalUnit(\"{0}\", {1}): {2}", text, filter,
                    string.Join("; ", emou.GetOrganizationalUnit(text, filter).Where(ou => ou.OUPath.Contains(tag)).Select(ou => ou.Id + " " + ou.OUPath)));
            }

            int typeId = EMVehicle.GetVehicleTypeID("Volvo", "FH" + tag, 2020);
            Console.WriteLine("GetVehicleTypeID(Volvo, FH{0}, 2020) = {1}", tag, typeId);

            spVehicle first = EMVehicle.CreateVehicle(north, "Truck 1", "N" + tag, true, dana, true, typeId, "11-222-33", null, null, null, false, false);
            Console.WriteLine("CreateVehicle: " + Describe(first));
            // The second vehicle is built by the workflow helper and passed to the overload that
            // takes an spVehicle.
            spVehicle second = EMVehicle.CreateVehicle(EntitiesManagmentWF(south, "S" + tag, typeId, "44-555-66"), false, false);
            Console.WriteLine("CreateVehicle (spVehicle): " + Describe(second));
            // South was seeded with Is_Registration_Plate_Required = 1 and this vehicle has no
            // plate; Try prints whichever outcome comes back.
            Try("CreateVehicle in South without a plate", () => EMVehicle.CreateVehicle(EntitiesManagmentWF(south, "S" + tag, typeId, null), false, false));
            // Unit X+tag is never inserted into Units.
            Try("CreateVehicle with an unknown unit", () => EMVehicle.CreateVehicle(north, "Truck 9", "X" + tag, true, null, true, typeId, null, null, null, null, false, false));

            Console.WriteLine("GetVehicle({0}): {1}", first.Id, Describe(EMVehicle.GetVehicle(first.Id)));
            Console.WriteLine("GetListVehicleByOU({0}): {1}", north, string.Join(", ", EMVehicle.GetListVehicleByOU(north).Select(v => v.Name)));

            // Read back before changing, so the update carries the stored values of every field
            // not set here; the second read shows what was saved.
            spVehicle moved = EMVehicle.GetVehicle(second.Id);
            moved.OU_Id = fleet;
            moved.Name = "Van 2";
            EMVehicle.UpdateVehicle(moved);
            Console.WriteLine("UpdateVehicle (OU South -> Fleet, renamed): " + Describe(EMVehicle.GetVehicle(second.Id)));

            // The second vehicle is now in Fleet, while Dana's user row is in North and Eli's in
            // Fleet; the two update calls differ only in the driver.
            spVehicle other = EMVehicle.GetVehicle(second.Id);
            other.Default_Driver_Id = dana;
            Try("UpdateVehicle taking Dana (not in Fleet)", () => EMVehicle.UpdateVehicle(other, true));
            other.Default_Driver_Id = eli;
            EMVehicle.UpdateVehicle(other, true);
            Console.WriteLine("UpdateVehicle with driver Eli: " + Describe(EMVehicle.GetVehicle(second.Id)));

            // The first vehicle is still in North with Dana. The first attempt moves it while Dana
            // is still in North; then her user row is moved to Fleet by direct SQL and the move is
            // repeated with the last flag false.
            spVehicle toMove = EMVehicle.GetVehicle(first.Id);
            toMove.OU_Id = fleet;
            Try("MoveVehicle with driver Dana to Fleet", () => EMVehicle.MoveVehicle(toMove, true, true));
            Exec("UPDATE Users SET OU_Id = @p0 WHERE Id = @p1", fleet, dana);
            toMove.Default_Driver_Id = dana;
            EMVehicle.MoveVehicle(toMove, true, false);
            Console.WriteLine("MoveVehicle with driver Dana to Fleet: " + Describe(EMVehicle.GetVehicle(first.Id)));

            // Describes the first vehicle, not the one passed, to show its state after the call.
            EMVehicle.UnAssignDriver(second.Id, dana);
            Console.WriteLine("UnAssignDriver(vehicle {0}, Dana) frees Dana from her other vehicle: {1}", second.Id, Describe(EMVehicle.GetVehicle(first.Id)));

            // The second vehicle is tried here with the flag true, and deleted later with false
            // outside Try, where an error would end the run.
            Try("DeleteVehicle keeping the driver association", () => EMVehicle.DeleteVehicle(second.Id, true));
            // The Trips row gives the first vehicle driving data before its deletion is tried.
            Exec("INSERT INTO Trips (Vehicle_Id, Start_Time) VALUES (@p0, GETDATE())", first.Id);
            Try("DeleteVehicle with driving data", () => EMVehicle.DeleteVehicle(first.Id, false));
            EMVehicle.DeleteVehicle(second.Id, false);
            Try("GetVehicle of the deleted vehicle", () => EMVehicle.GetVehicle(second.Id));
        }

        /// <summary>
        /// Builds an spVehicle from the OU, unit, plate and vehicle type with the current time,
        /// passing null or false for every other argument of VehicleWF.GetVehicle.
        /// </summary>
        static spVehicle EntitiesManagmentWF(int ou, string unit, int typeId, string plate)
        {
            return SOLRINEX.EntitiesManagmentWF.VehicleWF.GetVehicle(null, ou, null, unit, false, null, false, plate, typeId, null, null, null, DateTime.Now);
        }

        static string Describe(spVehicle v)
        {
            return string.Format("vehicle {0} '{1}' in OU {2}, unit {3}, driver {4}, plate {5}, {6} {7} {8}", v.Id, v.Name, v.OU_Id, v.Unit_Id, v.Default_Driver_Id, v.Registration_Plate, v.Make, v.Model, v.Year);
        }

        /// <summary>
        /// Only SOLRINEXBaseException is caught and printed with its ErrorCode; any other exception
        /// leaves Main.
        /// </summary>
        static void Try(string what, Action action)
        {
            try
            {
                action();
                Console.WriteLine(what + ": done");
            }
            catch (SOLRINEXBaseException e)
            {
                Console.WriteLine(what + ": error " + e.ErrorCode + " " + e.Message);
            }
        }

        static SqlCommand Command(string sql, object[] args)
        {
            var cmd = new SqlCommand(sql, db);
            for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
            return cmd;
        }

        static void Exec(string sql, params object[] args)
        {
            Command(sql, args).ExecuteNonQuery();
        }

        static int Insert(string sql, params object[] args)
        {
            // SCOPE_IDENTITY in the same batch returns the identity the INSERT just made; the
            // INSERT yields no result set, so ExecuteScalar reads that value, a decimal, which is
            // then converted to int.
            return Convert.ToInt32(Command(sql + "; SELECT SCOPE_IDENTITY()", args).ExecuteScalar());
        }
    }
}
