/*
 * Holds the English message texts for vehicle, unit, default driver, OU and vehicle type
 * validation failures. They are kept as static string fields on a class that has no instance
 * members, so callers read them through the class name.
 */
namespace SOLRINEX.EntitiesManagment.Common
{
    public class ErrorCodesMessages
    {
        /// <summary>
        /// The fields are static but neither const nor readonly, so an assignment anywhere replaces
        /// the text that every later reader in the process sees.
        /// </summary>
        public static string VehiclesNotExist = "Vehicle does not exist";
        public static string VehiclesWithDrivingData = "Vehicle has driving data";
        public static string VehiclesWithDefaultDriver = "Vehicle has default driver";
        public static string UnitNotExist = "Unit does not exist";
        /// <summary>
        /// This message and the next differ only in naming the OU versus the root OU.
        /// </summary>
        public static string DefaultDriverNotExist = "Default driver does not exist in OU";
        public static string DefaultDriverNotExistRootOU = "Default driver does not exist in Root OU";
        public static string OUIDNotExist = "OU does not exist";
        public static string VehiclesTypeNotExist = "Vehicle type does not exist";
        public static string VehicleLableIsRequired = "Vehicle label is required";
        public static string VehicleVINIsRequired = "Vehicle VIN is required";
        public static string VehicleRegistrationPlateRequired = "Vehicle registration plate is required";
        public static string VehicleMustHaveRequiredField = "Vehicle must have a required field";
        public static string VehicleCannotBeActive = "Vehicle can not be active";
        public static string DefaultDriverRelateTodifferentVehicle = "Default driver is related to another driver";
    }
}
