/*
 * Vehicle workflow operations are coordinated here: each create, update, move or delete first runs
 * checks through VehicleBL and then calls the matching VehicleBL write. The checks' return values
 * are never used, so they can only stop an operation by throwing. Create and update share
 * ValidatUpdateVehicleData, which adds default-driver checks on top of the field checks in
 * ValidatVehicleData, while moves use ValidatMoveVehicleData. The five-flag UpdateVehicle updates
 * the vehicle first and then moves it when needed. GetVehicle builds an unsaved spVehicle from
 * loose arguments.
 */
using System;
using System.Collections.Generic;
using SOLRINEX.Common.Base;
using SOLRINEX.EntitiesManagment.Common;
using SOLRINEX.EntitiesManagment.Common.Entities;
using SOLRINEX.EntitiesManagmentBL;

namespace SOLRINEX.EntitiesManagmentWF
{
    public static class VehicleWF
	{
        private static void ValidateDeleteVehicle(int vehicleId, bool toKeepTheAssociate)
        {
            // The returned vehicle is discarded; the call is made only for what
            // VehicleBL.GetVehicleByID checks or throws for this id.
            GetVehicleByID(vehicleId);
            VehicleBL.VehicleHasSession(vehicleId);
            VehicleBL.HasVehicleAssociateToDefaultDriver(vehicleId, toKeepTheAssociate);
        }

        public static void DeleteVehicle(int vehicleId,bool toKeepTheAssociate)
        {
            ValidateDeleteVehicle(vehicleId, toKeepTheAssociate);
            VehicleBL.DeleteVehicle(vehicleId);
        }

        public static spVehicle CreateVehicle(int OUId, string vehicleLable, string unitID, bool isActive, int? defaultDriverId, bool monitor, int vehicleTypeId, string registrationPlate, string vin, bool? identificationKey, int? installationMilage, DateTime startDate,bool moveDriver,bool unAssignDriver)
        {
            // A null id is passed, and registrationPlate comes before vehicleTypeId to match
            // GetVehicle's parameter order.
            spVehicle newVehicle = GetVehicle(null, OUId, vehicleLable, unitID, isActive, defaultDriverId, monitor, registrationPlate, vehicleTypeId, vin, identificationKey, installationMilage, startDate);
           return CreateVehicle(newVehicle, moveDriver, unAssignDriver);
        }

        public static spVehicle CreateVehicle(spVehicle newVehicle,bool moveDriver,bool unAssignDriver)
        {
            // moveDriveToVehicleOU is fixed to false, so for a new vehicle with a default driver
            // the driver-in-OU check always runs.
            ValidatUpdateVehicleData(newVehicle, unAssignDriver, false);
            // Unassigning happens before VehicleBL.CreateVehicle, and only when a default driver
            // is set.
            if (unAssignDriver && newVehicle.Default_Driver_Id != null)
                VehicleBL.UnAssignDriver(newVehicle.Id, (int)newVehicle.Default_Driver_Id);
            return VehicleBL.CreateVehicle(newVehicle);
        }

        /// <summary>
        /// These field checks are shared by both the update and the move validation paths.
        /// </summary>
        private static void ValidatVehicleData(spVehicle tVehicle)
        {
             VehicleBL.CheckActiveVehicle(tVehicle);
                    VehicleBL.CheckOUId(tVehicle.OU_Id);
                    VehicleBL.CheckUnitID(tVehicle.Unit_Id);
                    VehicleBL.CheckRequiredField(tVehicle);           
                    VehicleBL.CheckVehicleType(tVehicle.Vehicle_Type_Id);
        }

        public static void ValidatUpdateVehicleData(spVehicle vehicle, bool unAssignDriver,bool moveDriveToVehicleOU)
        {
            ValidatVehicleData(vehicle);
            // Driver checks run only when a default driver is set; a vehicle without one passes on
            // the field checks alone.
            if (vehicle.Default_Driver_Id!=null)
            {
                // The OU check is skipped when moveDriveToVehicleOU is set; in that case the
                // five-flag UpdateVehicle follows the update with a move.
                if(!moveDriveToVehicleOU)
                VehicleBL.CheckDefaultDriverInOuid(vehicle.Id, vehicle.Default_Driver_Id, vehicle.OU_Id);
                // The check against other vehicles runs only when the caller asked to unassign the
                // driver.
                if(unAssignDriver)
                VehicleBL.CheckDefaultDriverRelateToDifferentVehicle(vehicle.Id, vehicle.Default_Driver_Id);
            }
        }

        public static void ValidatMoveVehicleData(spVehicle vehicle, bool moveDriverWithVehicle)
        {
            ValidatVehicleData(vehicle);
            // The root check applies only when the default driver travels with the vehicle and one
            // is set.
            if (moveDriverWithVehicle && vehicle.Default_Driver_Id!=null)
                VehicleBL.CheckDefaultDriverInRoot(vehicle.Default_Driver_Id, vehicle.OU_Id);
        }

        public static int GetVehicleType(string make, string model, int year)
        {
            return VehicleBL.GetVehicleType(make, model, year);
        }

        public static spVehicle GetVehicleByID(int vehicleId)
        {
            return VehicleBL.GetVehicleByID(vehicleId);
        }

        public static List<spVehicle> GetListVehicleByOU(int OUId)
        {
            return VehicleBL.GetListVehicleByOU(OUId);
        }

        public static spVehicle GetVehicle(int? vehicleId, int OUId, string vehicleLable, string unitID, bool? active, int? defaultDriverId, bool? monitor, string registrationPlate, int vehicleTypeId, string vin, bool? identificationKey, int? installationMilage, DateTime? dateTime)
        {
            spVehicle vehicle = new spVehicle();


            vehicle.OU_Id = OUId;
            vehicle.Name = vehicleLable;
            vehicle.Unit_Id = unitID;
            // A null active becomes false, for example GetVehicle(..., active: null, ...) yields
            // Active == false, while a null monitor is copied unchanged.
            vehicle.Active = active == null ? false : active;
            vehicle.Default_Driver_Id = defaultDriverId;
            vehicle.Monitor = monitor;
            vehicle.Registration_Plate = registrationPlate;
            vehicle.Vehicle_Type_Id = vehicleTypeId;
            vehicle.Vin = vin;
            vehicle.Identification_key = identificationKey;
            vehicle.Installation_Milage = installationMilage;
            vehicle.Start_Date = dateTime;
            return vehicle;
        }

        public static void UpdateVehicle(spVehicle newVehicle,bool moveDriverWithVehicle,bool moveKey, bool doUnAssignDriver,bool moveDriveToVehicleOU)
        {
            bool ouIdChange = false;
            if (newVehicle == null)
            {
                SOLRINEXBaseException solrinexException = new SOLRINEXBaseException(1000, 5, ErrorCodesMessages.VehiclesNotExist);
                throw solrinexException;
            }
            // Captured before the update writes the vehicle, so the decision to move reflects the
            // state prior to VehicleBL.UpdateVehicle.
            ouIdChange = VehicleBL.IsOUIdChange(newVehicle);
            // Passing moveDriveToVehicleOU here also relaxes the driver-in-OU check during update
            // validation.
            UpdateVehicle(newVehicle, doUnAssignDriver, moveDriveToVehicleOU);
            // A move follows the update when the OU changed or the driver is moved to the
            // vehicle's OU; moveKey tells it whether the keys move along.
            if (ouIdChange || moveDriveToVehicleOU)
            {
                // The move runs its own validation, so it can still throw after the update has
                // already been written.
                MoveVehicle(newVehicle, moveDriverWithVehicle, moveKey);
            }

        }
        public static void UpdateVehicle(spVehicle vehicle,bool doUnAssignDriver,bool moveDriveToVehicleOU)
        {
            if (vehicle == null)
            {
                SOLRINEXBaseException solrinexException = new SOLRINEXBaseException(1000, 5, ErrorCodesMessages.VehiclesNotExist);
                throw solrinexException;
            }
            ValidatUpdateVehicleData(vehicle, doUnAssignDriver, moveDriveToVehicleOU);
            // Unassigning is done before the vehicle row is written, and only when a default
            // driver is set.
            if (doUnAssignDriver && vehicle.Default_Driver_Id != null)
            {
                VehicleBL.UnAssignDriver(vehicle.Id, (int)vehicle.Default_Driver_Id);     
            }
            VehicleBL.UpdateVehicle(vehicle);      
        }

        public static void MoveVehicle(spVehicle vehicle,bool moveDriverWithVehicle, bool moveKey)
        {
            if (vehicle == null)
            {
                SOLRINEXBaseException solrinexException = new SOLRINEXBaseException(1000, 5, ErrorCodesMessages.VehiclesNotExist);
                throw solrinexException;
            }
            // Validation runs against the vehicle as given, including its current OU_Id as the
            // move target.
            ValidatMoveVehicleData(vehicle, moveDriverWithVehicle);
            VehicleBL.MoveVehicle(vehicle, moveDriverWithVehicle,moveKey);
        }

        public static void UnAssignDriver(int vehicleId, int defaultDriver)
        {
            // Goes straight to VehicleBL with none of the checks used by the create and update
            // paths.
            VehicleBL.UnAssignDriver(vehicleId, defaultDriver);
        }
    }
}
