/*
 * Numbers three vehicle fields in a nested enum: label as 1, registration plate as 2 and VIN as 3.
 */
namespace SOLRINEX.EntitiesManagment.Common
{
    public class Enums
    {
        public enum VehicleTypeRequired
        {
            VehicleLabel = 1,
            RegistrationPlate = 2,
            VIN = 3
        }
    }
}
