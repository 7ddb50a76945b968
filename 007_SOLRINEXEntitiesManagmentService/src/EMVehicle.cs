/*
 * Static entry points for vehicle work: creating, deleting, reading, updating and moving vehicles,
 * unassigning a driver, and looking up a vehicle type. Each method forwards its call to VehicleWF,
 * which does the actual work, and most log their inputs first. Most also wrap the call so that any
 * exception is logged and then rethrown with its stack intact. The type lookup has no catch, and
 * driver unassignment has neither logging nor a catch. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using SOLRINEX.EntitiesManagment.Common.Entities;
using SOLRINEX.EntitiesManagmentWF;
using SOLRINEX.Framework.Logging;


namespace SOLRINEX.EntitiesManagment.Services
{
    public class EMVehicle
    {
        #region CreateVehicle
        /// <summary>
        /// Builds the vehicle from separate values. The moveDriver and unAssignDriver flags go to
        /// the workflow unchanged, after the start date.
        /// </summary>
        public static spVehicle CreateVehicle(int OUId, string vehicleLable, string unitID, bool isActive, int? defaultDriverId, bool monitor, int vehicleTypeId, string registrationPlate, string vin, bool? identificationKey, int? installationMilage ,bool moveDriver,bool unAssignDriver)
        {
            try
            {
                // The message has eleven placeholders for the vehicle fields only, so the two
                // driver flags never appear in the log.
                Logger.LogInfo(string.Format("CreateVehicle was invoked. Parameters : OU = {0}, VehicleLabel = {1}, Unit ID = {2}, Active = {3}, DefaultDriverID = {4}, Monitor = {5}, VehicleTypeID = {6}, RegistrationPlate = {7}, VIN = {8}, IdentificationKey = {9}, InstallationMilage = {10}",
                                                OUId, vehicleLable, unitID, isActive, defaultDriverId, monitor, vehicleTypeId, registrationPlate, vin, identificationKey, installationMilage));
           
                // The current local time is passed as the start date.
                return VehicleWF.CreateVehicle(OUId,vehicleLable,unitID,isActive,
                        defaultDriverId,monitor,vehicleTypeId,registrationPlate,
                        vin, identificationKey,installationMilage,System.DateTime.Now,moveDriver,unAssignDriver);

            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// Takes a ready-made vehicle object and, unlike the other overload, passes no start date
        /// of its own.
        /// </summary>
        public static spVehicle CreateVehicle(spVehicle newVehicle, bool moveDriver, bool unAssignDriver)
        {
            try
            {
                // Every field is read before the create call, so a null newVehicle fails here with
                // a NullReferenceException that is logged and rethrown.
                Logger.LogInfo(string.Format("CreateVehicle was invoked. Parameters : OU = {0}, VehicleLabel = {1}, Unit ID = {2}, Active = {3}, DefaultDriverID = {4}, Monitor = {5}, VehicleTypeID = {6}, RegistrationPlate = {7}, VIN = {8}, IdentificationKey = {9}, InstallationMilage = {10}",
                                                newVehicle.OU_Id, newVehicle.Name, newVehicle.Unit_Id, newVehicle.Active, newVehicle.Default_Driver_Id, newVehicle.Monitor, newVehicle.Vehicle_Type_Id, newVehicle.Registration_Plate, newVehicle.Vin, newVehicle.Identification_key, newVehicle.Installation_Milage));
            
                return VehicleWF.CreateVehicle(newVehicle,moveDriver,unAssignDriver);

            }
            catch(Exception ex)
            {
                Logger.LogError(ex);
                throw;
            }
        }
        #endregion

        #region DeleteVehicle
        /// <summary>
        /// toKeepTheAssociation is forwarded as is, and its effect is decided by
        /// VehicleWF.DeleteVehicle.
        /// </summary>
        public static void DeleteVehicle(int vehicleId, bool toKeepTheAssociation)
        {
            try
            {
                Logger.LogInfo(string.Format("DeleteVehicle was invloked. Parameters : VehicleID = {0}, KeepAssociation = {1}", vehicleId, toKeepTheAssociation));
                VehicleWF.DeleteVehicle(vehicleId, toKeepTheAssociation);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                throw;
            }
        }
        #endregion

        #region GetVehicleTypeID
        /// <summary>
        /// There is no try block, so a failure in the lookup reaches the caller without being
        /// written to the error log.
        /// </summary>
        public static Int32 GetVehicleTypeID(String make, String model, Int32 year)
        {
            Logger.LogInfo(string.Format("GetVehicleTypeID was invoked. Parameters : Make = {0}, Model = {1}, Year = {2}", make, model, year));
            return VehicleWF.GetVehicleType(make, model, year);      
        }
        #endregion

        #region GetVehicle
        public static spVehicle GetVehicle(int id)
        {
            try
            {
                Logger.LogInfo(string.Format("GetVehicle was invoked. Parameters : ID = {0}",
                                                id));

                // Whatever the workflow returns for an unknown id is handed back unchanged.
                return VehicleWF.GetVehicleByID(id);                
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                throw;
            }

        }

        public static List<spVehicle> GetListVehicleByOU(int OUId)
        {
            try
            {
                // The message reuses the GetVehicle name and differs only by its OUId label.
                Logger.LogInfo(string.Format("GetVehicle was invoked. Parameters : OUId = {0}",
                                                OUId));

                return VehicleWF.GetListVehicleByOU(OUId);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                throw;
            }

        }
        #endregion
        #region Update

        /// <summary>
        /// All four flags default to false, so a plain update passes false for every one. The
        /// workflow takes them in a different order (moveDriver, moveKey, unAssignDriver,
        /// moveDriveToNewOU), so named arguments are safer when extending callers.
        /// </summary>
        public static void UpdateVehicle(spVehicle vehicle, bool unAssignDriver = false, bool moveDriver = false, bool moveKey = false, bool moveDriveToNewOU = false)
        {
            try
            {
                Logger.LogInfo(string.Format("Update vehicle was invoked. Parameters : vehicleid {0} OUId = {1}", vehicle.Id, vehicle.OU_Id));
                 VehicleWF.UpdateVehicle(vehicle, moveDriver, moveKey, unAssignDriver, moveDriveToNewOU);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                throw;
            }
        }
        public static void MoveVehicle(spVehicle vehicle, bool moveDriver, bool moveKey )
        {
            try
            {
                // This uses the same log text as UpdateVehicle, so entries for moves and updates
                // look alike.
                Logger.LogInfo(string.Format("Update vehicle was invoked. Parameters : vehicleid {0} OUId = {1}", vehicle.Id, vehicle.OU_Id));
                VehicleWF.MoveVehicle(vehicle, moveDriver, moveKey);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                throw;
            }
        }


        /// <summary>
        /// Unlike the other methods, nothing is logged and there is no catch, so exceptions from
        /// the workflow reach the caller unrecorded.
        /// </summary>
        public static void UnAssignDriver(int vehicleId, int defaultDriver)
        {
            VehicleWF.UnAssignDriver(vehicleId, defaultDriver);
        }
        #endregion
    }
}
