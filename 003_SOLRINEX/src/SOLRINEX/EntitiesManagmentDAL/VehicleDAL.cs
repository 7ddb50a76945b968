/*
 * Holds the vehicle queries and checks of the data layer. Each method except
 * CheckDefaultDriverExistInRoot opens its own VehicleDataContext through GetVehicleDC, runs one
 * LINQ query or generated stored-procedure call, reads the result inside the using block and then
 * disposes the context. No state is kept between calls, and CheckDefaultDriverExistInRoot simply
 * chains GetRootId and CheckDefaultDriverExist. A SqlException from a query is rethrown as a
 * SOLRINEXBaseException carrying the SQL error code, message, stack trace and inner exception.
 * Other exceptions, such as an InvalidOperationException from First or Single, propagate
 * unchanged.
 */
namespace SOLRINEX.EntitiesManagmentDAL
{
  #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Data.Linq;
    using System.Linq;
    using System.Data.SqlClient;

    using Microsoft.Practices.EnterpriseLibrary.Data;

    using SOLRINEX.Common.Base;
    using SOLRINEX.EntitiesManagment.Common.Entities;
    using global::EntitiesManagmentDAL.Properties;
  #endregion

    public partial class VehicleDAL
    {
        #region Queries

        /// <summary>
        /// Returns the non-null Result values of the procedure rows, so rows [5, null, 9] yield [5,
        /// 9]; vehiclesID is passed to the procedure unchanged.
        /// </summary>
        public static List<int> GetVehiclesWithDrivingDataIDList(string vehiclesID)
        {
            try
            {
                using (VehicleDataContext context = GetVehicleDC())
                {
                    // The where and select run in memory over the procedure's result set, and
                    // ToList must finish before the context is disposed.
                    var vehicleIDList = (from vehicleID in context.S_GetVehiclesWithDrivingDataIDList(vehiclesID)
                                         where vehicleID.Result.HasValue == true
                                         select vehicleID.Result.Value).ToList<int>();
                    return vehicleIDList;
                }
            }
            catch (SqlException sqe)
            {
                // Wraps the SQL failure with its error code, 0 in the second slot, and the
                // original message, stack trace and inner exception.
                SOLRINEXBaseException dalExceptionobj = new SOLRINEXBaseException(sqe.ErrorCode, 0, sqe.Message, sqe.StackTrace, sqe.InnerException);
                throw dalExceptionobj;
            }   // in none DB error occure

        }

        /// <summary>
        /// Returns every row the default-driver procedure yields for the given vehicles string,
        /// read fully before the context closes.
        /// </summary>
        public static List<spEMGetVehicleDefaultDriverResult> GetVehiclesDefaultDriver(string vehiclesID)
        {
            try
            {
                using (VehicleDataContext context = GetVehicleDC())
                {
                    List<spEMGetVehicleDefaultDriverResult> defaultDriverList = context.spEMGetVehicleDefaultDriver(vehiclesID).ToList<spEMGetVehicleDefaultDriverResult>();
                    return defaultDriverList;
                } // end of using

            }
            catch (SqlException sqe)
            {
                SOLRINEXBaseException dalExceptionobj = new SOLRINEXBaseException(sqe.ErrorCode, 0, sqe.Message, sqe.StackTrace, sqe.InnerException);
                throw dalExceptionobj;
            }   // in none DB error occure

        }


        /// <summary>
        /// Returns the integer that the generated S_DeleteVehicle call yields; its meaning is set
        /// by the procedure.
        /// </summary>
        public static int DeleteVehicle(string vehiclesID)
        {
            try
            {
                using (VehicleDataContext context = GetVehicleDC())
                {
                    int returValue = context.S_DeleteVehicle(vehiclesID);
                    return returValue;
                } // end of using
            }
            catch (SqlException sqe)
            {
                SOLRINEXBaseException dalExceptionobj = new SOLRINEXBaseException(sqe.ErrorCode, 0, sqe.Message, sqe.StackTrace, sqe.InnerException);
                throw dalExceptionobj;
            }
        }

     

        /// <summary>
        /// Sends fifteen fields of newVehicle to the create procedure, leaving out Id, and returns
        /// the first row the procedure yields rather than newVehicle itself.
        /// </summary>
        public static spVehicle CreateVehicle(spVehicle newVehicle)
        {                         
            try
                {
                    using (VehicleDataContext context = GetVehicleDC())
                    {
                        // First throws InvalidOperationException when the procedure returns no
                        // row, and that exception is not caught below.
                        return context.spEMCreateVehicle(newVehicle.OU_Id
                                                        ,newVehicle.Name
                                                        ,newVehicle.Safety_Rank
                                                        ,newVehicle.Unit_Id
                                                        ,newVehicle.Active
                                                        ,newVehicle.Default_Driver_Id
                                                        ,newVehicle.Monitor
                                                        ,newVehicle.Registration_Plate
                                                        ,newVehicle.Vin
                                                        ,newVehicle.Vehicle_Type_Id
                                                        ,newVehicle.Identification_key
                                                        ,newVehicle.Installation_Milage
                                                        ,newVehicle.Accumulating_Milage
                                                        ,newVehicle.Start_Date
                                                        ,newVehicle.Tree_Description).ToList<spVehicle>().First();
                  }
                }
                catch (SqlException sqe)
                {
                    SOLRINEXBaseException dalExceptionobj = new SOLRINEXBaseException(sqe.ErrorCode, 0, sqe.Message, sqe.StackTrace, sqe.InnerException);
                    throw dalExceptionobj;
                }   
     
        }

        /// <summary>
        /// Counts Units rows whose U_Id equals unitID, so 0 means the unit is unknown and a value
        /// above 1 means the id occurs more than once.
        /// </summary>
        public static int CheckUnitID(string unitID)
        {
            using (VehicleDataContext context = GetVehicleDC())
            {
                try
                {
                    // Count is translated into one SQL count, so no unit rows are loaded.
                    var unitIDCount = context.Units.Where(u => u.U_Id == unitID).Count();
                    return unitIDCount;
                }
                catch (SqlException sqe)
                {
                    SOLRINEXBaseException dalExceptionobj = new SOLRINEXBaseException(sqe.ErrorCode, 0, sqe.Message, sqe.StackTrace, sqe.InnerException);
                    throw dalExceptionobj;
                }   // in none DB error occure
            
            } // end of using

        }

        /// <summary>
        /// Returns Column1 of the procedure's single row, or 0 when that column is null.
        /// </summary>
        public static int CheckDefaultDriver(int VehicleID, int defaultDriverId)
        {
             using (VehicleDataContext context = GetVehicleDC())
            {
                try
                {
                    var result = context.spEMCheckDefaultDriver(VehicleID, defaultDriverId);
                    // Single throws InvalidOperationException if the procedure returns zero rows
                    // or more than one; only SqlException is caught here.
                    return result.Single().Column1.GetValueOrDefault();
                }
                catch (SqlException sqe)
                {
                    SOLRINEXBaseException dalExceptionobj = new SOLRINEXBaseException(sqe.ErrorCode, 0, sqe.Message, sqe.StackTrace, sqe.InnerException);
                    throw dalExceptionobj;
                }   // in none DB error occure

            } // end of using

        }

        /// <summary>
        /// Counts users whose Id is defaultDriverId and whose OU_Id is exactly ouID, so a user with
        /// that Id in any other OU gives 0.
        /// </summary>
        public static int CheckDefaultDriverExist(int defaultDriverId, int ouID)
        {
            using (VehicleDataContext context = GetVehicleDC())
            {
                try
                {
                    // The Select does not change the count, which is still the number of matching
                    // users.
                    var userCount = context.Users.Where(u => u.Id == defaultDriverId && u.OU_Id == ouID).Select(u=>u.OU_Id).Count();
                    return userCount;
                }
                catch (SqlException sqe)
                {
                    SOLRINEXBaseException dalExceptionobj = new SOLRINEXBaseException(sqe.ErrorCode, 0, sqe.Message, sqe.StackTrace, sqe.InnerException);
                    throw dalExceptionobj;
                }   // in none DB error occure

            } // end of using
        }

        /// <summary>
        /// Returns how many organizational units have this Id, so 0 means it does not exist.
        /// </summary>
        public static int CheckOUId(int OUId)
        {
            using (VehicleDataContext context = GetVehicleDC())
            {
                try
                {
                    var OUIdCount = context.Organizational_Units.Where(ou => ou.Id == OUId).Count();
                    return OUIdCount;
                }
                catch (SqlException sqe)
                {
                    SOLRINEXBaseException dalExceptionobj = new SOLRINEXBaseException(sqe.ErrorCode, 0, sqe.Message, sqe.StackTrace, sqe.InnerException);
                    throw dalExceptionobj;
                }   // in none DB error occure

            } // end of using
        }

        /// <summary>
        /// Returns the Root_OU value of the unit with this Id, or the default value when no unit
        /// matches.
        /// </summary>
        public static int? GetRootId(int OUId)
        {
            using (VehicleDataContext context = GetVehicleDC())
            {
                try
                {
                    var result = context.Organizational_Units
                                        .Where(ou => ou.Id == OUId)
                                        .Select(ou => ou.Root_OU);
                    return result.FirstOrDefault();
                }
                catch (SqlException sqe)
                {
                    SOLRINEXBaseException dalExceptionobj = new SOLRINEXBaseException(sqe.ErrorCode, 0, sqe.Message, sqe.StackTrace, sqe.InnerException);
                    throw dalExceptionobj;
                }   // in none DB error occure

            } // end of using
        }

        /// <summary>
        /// Counts users matching the driver id in the root OU of ouID; an OU without a Root_OU is
        /// its own root.
        /// </summary>
        public static int CheckDefaultDriverExistInRoot(int defaultDriverId, int ouID)
        {
            // For ouID 7 whose Root_OU is 2, the driver is looked for in OU 2; when GetRootId
            // gives null, OU 7 itself is searched. Each of the two calls opens its own context.
            return CheckDefaultDriverExist(defaultDriverId, GetRootId(ouID) ?? ouID);
        }

        /// <summary>
        /// Returns the ID of a vehicle type with exactly this make, model and year, or 0 when none
        /// matches.
        /// </summary>
        public static int GetVehicleType(string make, string model, int? year)
        {
            using (VehicleDataContext context = GetVehicleDC())
            {
                try
                {
                    var result = context.Vehicle_types
                                        .Where(vt => vt.Make == make &&
                                                     vt.Model == model &&
                                                     vt.Year == year);

                    // Count and First each send their own query; with several matches, which ID
                    // First returns is left to the database because no ordering is applied.
                    return result.Count() > 0 ? result.First().ID : 0;
                }
                catch (SqlException sqe)
                {
                    SOLRINEXBaseException dalExceptionobj = new SOLRINEXBaseException(sqe.ErrorCode, 0, sqe.Message, sqe.StackTrace, sqe.InnerException);
                    throw dalExceptionobj;
                }   // in none DB error occure

            } // end of using
        }

        /// <summary>
        /// True when at least one vehicle type has this ID, and false otherwise.
        /// </summary>
        public static bool VehicleTypeExist(int vehicleTypeId)
        {
            using (VehicleDataContext context = GetVehicleDC())
            {
                try
                {
                    var result = context.Vehicle_types
                                        .Where(vt => vt.ID == vehicleTypeId);
                    return result.Count() > 0 ? true : false;
                }
                catch (SqlException sqe)
                {
                    SOLRINEXBaseException dalExceptionobj = new SOLRINEXBaseException(sqe.ErrorCode, 0, sqe.Message, sqe.StackTrace, sqe.InnerException);
                    throw dalExceptionobj;
                }   // in none DB error occure

            } // end of using
        }

        #endregion
    }
        // end of class
}       // end of namespace
