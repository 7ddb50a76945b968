/*
 * Holds static vehicle business rules over VehicleDAL, with no shared state: each call queries the
 * data layer afresh. The Check* and Has* methods return nothing and signal a broken rule by
 * throwing SOLRINEXBaseException with a numeric code (1000 to 1013). A caller can run them in turn
 * and stop at the first failure. Create, update, move, delete and unassign go to the data layer
 * unvalidated. IsOUIdChange and ShouldDriverBeMovedWithVehicle compare against the stored record,
 * so they need to run before the new state is saved.
 */
using System.Collections.Generic;

using SOLRINEX.EntitiesManagmentDAL;
using SOLRINEX.Common.Base;
using SOLRINEX.EntitiesManagment.Common;
using SOLRINEX.EntitiesManagment.Common.Entities;

namespace SOLRINEX.EntitiesManagmentBL
{
    public class VehicleBL
    {
        /// <summary>
        /// Throws 1001 when the data layer returns any driving-data row for the vehicle. The id
        /// goes in as its decimal string, so 42 becomes "42". An empty list passes.
        /// </summary>
        public static void VehicleHasSession(int vehicleId)
        {
            if (VehicleDAL.GetVehiclesWithDrivingDataIDList(vehicleId.ToString()).Count > 0)
            {
                SOLRINEXBaseException exp = new SOLRINEXBaseException(1001, 5, ErrorCodesMessages.VehiclesWithDrivingData, null, null);
                throw exp;
            }
        }

        /// <summary>
        /// Checks only when toKeepTheAssociate is true; then any default-driver row for the vehicle
        /// raises 1002. With false, nothing is queried.
        /// </summary>
        public static void HasVehicleAssociateToDefaultDriver(int vehicleId, bool toKeepTheAssociate)
        {
            if (toKeepTheAssociate)
            {
                if (VehicleDAL.GetVehiclesDefaultDriver(vehicleId.ToString()).Count > 0)
                {
                    SOLRINEXBaseException exp = new SOLRINEXBaseException(1002, 5, ErrorCodesMessages.VehiclesWithDefaultDriver, null, null);
                    throw exp;
                }
            }
        }

        /// <summary>
        /// Performs no checks, so any driving-data or default-driver rule has to be enforced before
        /// this call.
        /// </summary>
        public static void DeleteVehicle(int vehicleId)
        {
            VehicleDAL.DeleteVehicle(vehicleId.ToString());
        }

        /// <summary>
        /// Returns whatever the data layer gives back for the new vehicle; none of the Check*
        /// methods are called here.
        /// </summary>
        public static spVehicle CreateVehicle(spVehicle newVehicle)
        {
            return VehicleDAL.CreateVehicle(newVehicle);            
        }

        /// <summary>
        /// "NO UNIT" marks a vehicle without a unit and skips the lookup. Any other value,
        /// including an empty string, must match at least one record, or 1003 is thrown.
        /// </summary>
        public static void CheckUnitID(string unitID)
        {
            if (unitID != "NO UNIT" && VehicleDAL.CheckUnitID(unitID) == 0)
            {
                SOLRINEXBaseException exp = new SOLRINEXBaseException(1003, 5, ErrorCodesMessages.UnitNotExist, null, null);
                throw exp;
            }
        }

        /// <summary>
        /// A null driver passes. Otherwise a count of 0 from the root-OU lookup for the driver and
        /// ouID raises 1013.
        /// </summary>
        public static void CheckDefaultDriverInRoot(int? defaultDriverId, int ouID)
        {
            if (defaultDriverId != null)
                if (VehicleDAL.CheckDefaultDriverExistInRoot((int)defaultDriverId, ouID) == 0)
                {
                    SOLRINEXBaseException exp = new SOLRINEXBaseException(1013, 5, ErrorCodesMessages.DefaultDriverNotExistRootOU, null, null);
                    throw exp;
                }


        }

        /// <summary>
        /// Same shape as CheckDefaultDriverInRoot, but it uses the OU-level lookup and raises 1004.
        /// </summary>
        public static void CheckDefaultDriverInOuid(int vehicleId, int? defaultDriverId, int ouID)
        {
            if (defaultDriverId != null)
                if (VehicleDAL.CheckDefaultDriverExist((int)defaultDriverId, ouID) == 0)
                {
                    SOLRINEXBaseException exp = new SOLRINEXBaseException(1004, 5, ErrorCodesMessages.DefaultDriverNotExist, null, null);
                    throw exp;
                }


        }

        /// <summary>
        /// Throws 1012 when the lookup counts any existing link for this vehicle and driver pair.
        /// Its message is a literal string rather than an ErrorCodesMessages entry.
        /// </summary>
        public static void CheckDefaultDriverRelateToDifferentVehicle(int vehicleId, int? defaultDriverId)
        {
            if (VehicleDAL.CheckDefaultDriver(vehicleId, (int)defaultDriverId) > 0)
            {
                SOLRINEXBaseException exp = new SOLRINEXBaseException(1012, 5, "Default Driver Relate To different Vehicle", null, null);
                throw exp;
            }
        }

        /// <summary>
        /// A count of 0 for the OU id raises 1005.
        /// </summary>
        public static void CheckOUId(int OUId)
        {
            if (VehicleDAL.CheckOUId(OUId) == 0)
            {
                SOLRINEXBaseException exp = new SOLRINEXBaseException(1005, 5, ErrorCodesMessages.OUIDNotExist, null, null);
                throw exp;
            }
        }

        /// <summary>
        /// Resolves the type id from the vehicle's Make, Model and Year. A result of 0 means no
        /// match and becomes 1006, so any id returned is nonzero.
        /// </summary>
        public static int GetVehicleType(spVehicle tVehicle)
        {
            int vehicleTypeId = VehicleDAL.GetVehicleType(tVehicle.Make, tVehicle.Model, tVehicle.Year);
            if (vehicleTypeId == 0)
            {
                SOLRINEXBaseException exp = new SOLRINEXBaseException(1006, 5, ErrorCodesMessages.VehiclesTypeNotExist, null, null);
                throw exp;
            }
            return vehicleTypeId;
        }

        /// <summary>
        /// The same lookup as the overload above, taking loose values instead of a vehicle.
        /// </summary>
        public static int GetVehicleType(string make, string model, int year)
        {
            int vehicleTypeId = VehicleDAL.GetVehicleType(make, model, year);
            if (vehicleTypeId == 0)
            {
                SOLRINEXBaseException exp = new SOLRINEXBaseException(1006, 5, ErrorCodesMessages.VehiclesTypeNotExist, null, null);
                throw exp;
            }
            return vehicleTypeId;
        }

        /// <summary>
        /// Uses the same code, 1006, as the make/model/year lookup, so the two failures cannot be
        /// told apart by code.
        /// </summary>
        public static void CheckVehicleType(int vehicleTypeId)
        {
            if(!VehicleDAL.VehicleTypeExist(vehicleTypeId))
            {
                SOLRINEXBaseException exp = new SOLRINEXBaseException(1006, 5, ErrorCodesMessages.VehiclesTypeNotExist, null, null);
                throw exp;
            }
        }

        public static void CheckRequiredField(spVehicle tVehilce)
        {
            // The OU's setting picks which single identifying field must be filled: VehicleLabel
            // is Name, RegistrationPlate is Registration_Plate, VIN is Vin. Any other value,
            // including 0, is rejected with 1010, so every OU needs a setting.
            switch ((Enums.VehicleTypeRequired)VehicleDAL.GetRequiredField(tVehilce.OU_Id))
            {
                case Enums.VehicleTypeRequired.VehicleLabel: if (string.IsNullOrEmpty(tVehilce.Name))
                        {
                            throw new SOLRINEXBaseException(1007, 5, ErrorCodesMessages.VehicleLableIsRequired, null, null);
                        }
                    break;
                case Enums.VehicleTypeRequired.RegistrationPlate: if (string.IsNullOrEmpty(tVehilce.Registration_Plate))
                        {
                            throw new SOLRINEXBaseException(1009, 5, ErrorCodesMessages.VehicleRegistrationPlateRequired, null, null);
                        }
                    break;
                case Enums.VehicleTypeRequired.VIN: if (string.IsNullOrEmpty(tVehilce.Vin))
                        {
                            throw new SOLRINEXBaseException(1008, 5, ErrorCodesMessages.VehicleVINIsRequired, null, null);
                        }
                    break;
                default: throw new SOLRINEXBaseException(1010, 5, ErrorCodesMessages.VehicleMustHaveRequiredField, null, null);
            }
        }

        /// <summary>
        /// A null from the data layer becomes 1000, so callers get either a vehicle or an
        /// exception.
        /// </summary>
        public static spVehicle GetVehicleByID(int id)
        {
            var vehicle = VehicleDAL.GetVehicleByID(id);

            if (vehicle == null)
            {
                SOLRINEXBaseException exp = new SOLRINEXBaseException(1000, 5, ErrorCodesMessages.VehiclesNotExist, null, null);
                throw exp;
            }

            return vehicle;
        }

        /// <summary>
        /// Only null raises 1000; an empty list is returned as is.
        /// </summary>
        public static List<spVehicle> GetListVehicleByOU(int OUId)
        {
            var vehicles = VehicleDAL.GetListVehicleByOU(OUId);

            if (vehicles == null)
            {
                SOLRINEXBaseException exp = new SOLRINEXBaseException(1000, 5, ErrorCodesMessages.VehiclesNotExist, null, null);
                throw exp;
            }

            return vehicles;
        }


        /// <summary>
        /// A vehicle marked "NO UNIT" cannot be active. For example, Unit_Id "NO UNIT" with Active
        /// true raises 1011, while Active false passes.
        /// </summary>
        public static void CheckActiveVehicle(spVehicle tVehicle)
        {
            if (tVehicle.Unit_Id == "NO UNIT" && tVehicle.Active.Value)
            {
                SOLRINEXBaseException exp = new SOLRINEXBaseException(1011, 5, ErrorCodesMessages.VehicleCannotBeActive, null, null);
                throw exp;
            }
        }

        /// <summary>
        /// Reads the stored record, which throws 1000 if it is missing. Returns true only when the
        /// OU changed and the default driver is the same non-null id. For example, stored OU 3 with
        /// driver 7 and new OU 5 with driver 7 gives true; a new driver of null or 8 gives false.
        /// </summary>
        public static bool ShouldDriverBeMovedWithVehicle(spVehicle newVehicle)
        {
            spVehicle oldVehicle = VehicleBL.GetVehicleByID(newVehicle.Id);

            //if newVehicle has just changed his OU
            if (oldVehicle.OU_Id != newVehicle.OU_Id)
            {
                //if drivers are the same - he should move him to to ouid
                return newVehicle.Default_Driver_Id != null && oldVehicle.Default_Driver_Id == newVehicle.Default_Driver_Id;
            }

            return false;
        }

        /// <summary>
        /// Default_Driver_Id must hold a value, since the cast to int fails on null.
        /// </summary>
        public static bool ToDoUnAssignDriver(spVehicle vehicle)
        {
            return VehicleDAL.ToDoUnAssignDriver(vehicle.Id, (int)vehicle.Default_Driver_Id);
        }

        /// <summary>
        /// Both flags go straight to the data layer, which performs the move.
        /// ShouldDriverBeMovedWithVehicle is one way to compute moveDriver.
        /// </summary>
        public static void MoveVehicle(spVehicle vehicle, bool moveDriver, bool moveKey)
        {
            VehicleDAL.MoveVehicle(vehicle, moveDriver, moveKey);
        }

        public static void UpdateVehicle(spVehicle vehicle)
        {
            VehicleDAL.UpdateVehicle(vehicle);
        }

        /// <summary>
        /// Reads the stored record like ShouldDriverBeMovedWithVehicle, so it also throws 1000 for
        /// an unknown id. Once the new OU is saved, it returns false.
        /// </summary>
        public static bool IsOUIdChange(spVehicle newVehicle)
        {
            spVehicle oldVehicle = VehicleBL.GetVehicleByID(newVehicle.Id);

            return oldVehicle.OU_Id != newVehicle.OU_Id;
        }

        /// <summary>
        /// Passes the vehicle and driver ids to the data layer with no check that they are linked.
        /// </summary>
        public static void UnAssignDriver(int vehicleId, int defaultDriver)
        {
            VehicleDAL.UnAssignDriver(vehicleId, defaultDriver);
        }
    }
}
