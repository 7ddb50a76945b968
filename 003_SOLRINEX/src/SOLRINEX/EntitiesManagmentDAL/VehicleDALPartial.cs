/*
 * Supplies the GetVehicleDC factory that every VehicleDAL query uses, together with the configured
 * connection string it reads. Also holds the vehicle read, update, move and driver-unassign
 * operations. GetVehicleDC builds a new VehicleDataContext from the main connection string and the
 * CommandTimeout setting in SettingsDAL, and each method disposes that context when it finishes.
 * As in the other queries, a SqlException is rethrown as a SOLRINEXBaseException, while any other
 * exception propagates unchanged.
 */
namespace SOLRINEX.EntitiesManagmentDAL
{
  #region Using Directives

using System.Collections.Generic;
using System.Data.Linq;
using System.Data.SqlClient;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;

using SOLRINEX.Common.Base;
using SOLRINEX.EntitiesManagment.Common;
using SOLRINEX.EntitiesManagment.Common.Entities;
using global::EntitiesManagmentDAL.Properties;
  #endregion

    public partial class VehicleDAL
    {

        #region Properties

        /// <summary>
        /// A missing entry under this name makes the ConnectionStrings indexer return null, so this
        /// getter then throws NullReferenceException.
        /// </summary>
        public static string ConnectionString
        {
            get { return System.Configuration.ConfigurationManager.ConnectionStrings["EntitiesManagmentDAL.Properties.SettingsDAL.MainConnectionString"].ConnectionString; }
        }

        /// <summary>
        /// Returns the first required field of the OU, checked in the order vehicle label,
        /// registration plate, VIN, or 0 when none is required. For an OU that requires both plate
        /// and VIN, the result is RegistrationPlate.
        /// </summary>
        public static int GetRequiredField(int OUId)
        {
            using (VehicleDataContext context = GetVehicleDC())
            {
                try
                {
                    // First throws InvalidOperationException when no OU has this Id, and that
                    // exception is not caught here.
                    var result = (from ou in context.Organizational_Units
                                  where ou.Id == OUId
                                  select ou).First();

                    // Comparing with true means a null flag counts as not required.
                    if (result.Is_Vehicle_Label_Required == true)
                        return (int)Enums.VehicleTypeRequired.VehicleLabel;

                    if (result.Is_Registration_Plate_Required == true)
                        return (int)Enums.VehicleTypeRequired.RegistrationPlate;

                    if (result.Is_VIN_Required == true)
                        return (int)Enums.VehicleTypeRequired.VIN;

                    return 0;
                }
                catch (SqlException sqe)
                {
                    SOLRINEXBaseException dalExceptionobj = new SOLRINEXBaseException(sqe.ErrorCode, 0, sqe.Message, sqe.StackTrace, sqe.InnerException);
                    throw dalExceptionobj;
                }   // in none DB error occure
            }
        }

        /// <summary>
        /// Each call returns a new context that the caller owns and must dispose. CommandTimeout is
        /// in seconds and comes from SettingsDAL, whose default value is 1000.
        /// </summary>
        private static VehicleDataContext GetVehicleDC()
        {
            VehicleDataContext ret = new VehicleDataContext(ConnectionString) { CommandTimeout = global::EntitiesManagmentDAL.Properties.SettingsDAL.Default.CommandTimeout };
            return ret;
        }


        #endregion

        #region Queries

        public static spVehicle GetVehicleByID(int id)
        {
            try
            {
                using (VehicleDataContext context = GetVehicleDC())
                {
                    ISingleResult<spVehicle> result = context.S_GetVehicleByID(id);
                    // Yields null when the procedure returns no row.
                    return result.FirstOrDefault();
                } // end of using
            }
            catch (SqlException sqe)
            {
                SOLRINEXBaseException dalExceptionobj = new SOLRINEXBaseException(sqe.ErrorCode, 0, sqe.Message, sqe.StackTrace, sqe.InnerException);
                throw dalExceptionobj;
            }
        }


        public static List<spVehicle> GetListVehicleByOU(int OUId)
        {
            try
            {
                using (VehicleDataContext context = GetVehicleDC())
                {
                    // ToList reads all rows before the using block disposes the context.
                    var vehicleList = context.spEMGetVehicleList(OUId).ToList<spVehicle>();
                    return vehicleList;
                } // end of using
            
            }
            catch (SqlException sqe)
            {
                SOLRINEXBaseException dalExceptionobj = new SOLRINEXBaseException(sqe.ErrorCode, 0, sqe.Message, sqe.StackTrace, sqe.InnerException);
                throw dalExceptionobj;
            }   // in none DB error occure

        }

        /// <summary>
        /// Sends Id and twelve other fields of v to the update procedure and ignores what it
        /// returns. Unlike CreateVehicle, it does not pass Accumulating_Milage, Start_Date or
        /// Tree_Description.
        /// </summary>
        public static void UpdateVehicle(spVehicle v)
        {
            try
            {
                using (VehicleDataContext context = GetVehicleDC())
                {
                    context.spEMUpdateVehicle(v.Id
                                             ,v.OU_Id
                                             ,v.Name
                                             ,v.Safety_Rank
                                             ,v.Unit_Id
                                             ,v.Active
                                             ,v.Default_Driver_Id
                                             ,v.Monitor
                                             ,v.Registration_Plate
                                             ,v.Vin
                                             ,v.Identification_key
                                             ,v.Installation_Milage
                                             ,v.Vehicle_Type_Id);
                } // end of using
            }
            catch (SqlException sqe)
            {
                SOLRINEXBaseException dalExceptionobj = new SOLRINEXBaseException(sqe.ErrorCode, 0, sqe.Message, sqe.StackTrace, sqe.InnerException);
                throw dalExceptionobj;
            }                           // in none DB error occure            

        }

        /// <summary>
        /// Reads only v.Id and v.OU_Id from v and passes the two flags to the procedure unchanged.
        /// </summary>
        public static void MoveVehicle(spVehicle v, bool isAssociatedDriversMoves, bool isAssociatedDallasesMoves)
        {
             try
            {
                using (VehicleDataContext context = GetVehicleDC())
                {
                    context.spEMMoveVehicle(v.Id
                                           ,v.OU_Id
                                           ,isAssociatedDriversMoves
                                           ,isAssociatedDallasesMoves);
                } // end of using
            }
            catch (SqlException sqe)
            {
                SOLRINEXBaseException dalExceptionobj = new SOLRINEXBaseException(sqe.ErrorCode, 0, sqe.Message, sqe.StackTrace, sqe.InnerException);
                throw dalExceptionobj;
            }                           // in none DB error occure            

        }

        /// <summary>
        /// Returns true when some vehicle other than vehicleId already has defaultDriver as its
        /// default driver. If driver 12 is the default on vehicle 3 only, (5, 12) gives true and
        /// (3, 12) gives false.
        /// </summary>
        public static bool ToDoUnAssignDriver(int vehicleId, int defaultDriver)
        {
            using (VehicleDataContext context = GetVehicleDC())
            {
                try
                {
                    Vehicle v = context.Vehicles.Where(v1 => v1.Default_Driver_Id == defaultDriver && v1.Id != vehicleId).FirstOrDefault();
                    if (v != null)
                        return true;
                    else
                        return false;
                }
                catch (SqlException sqe)
                {
                    SOLRINEXBaseException dalExceptionobj = new SOLRINEXBaseException(sqe.ErrorCode, 0, sqe.Message, sqe.StackTrace, sqe.InnerException);
                    throw dalExceptionobj;
                }                           // in none DB error occure            
            }
        }

        /// <summary>
        /// Clears Default_Driver_Id on the first vehicle other than vehicleId that has this default
        /// driver; if several such vehicles exist, only that one changes.
        /// </summary>
        public static void UnAssignDriver(int vehicleId, int defaultDriver)
        {
            using (VehicleDataContext context = GetVehicleDC())
            {
                try
                {
                    Vehicle v = context.Vehicles.Where(v1 => v1.Default_Driver_Id == defaultDriver && v1.Id != vehicleId).FirstOrDefault();
                    if (v != null)
                    {
                        v.Default_Driver_Id = null;
                    }
                    // SubmitChanges writes the tracked change, and when no vehicle matched there
                    // is nothing to write.
                    context.SubmitChanges();
                }
                catch (SqlException sqe)
                {
                    SOLRINEXBaseException dalExceptionobj = new SOLRINEXBaseException(sqe.ErrorCode, 0, sqe.Message, sqe.StackTrace, sqe.InnerException);
                    throw dalExceptionobj;
                }                           // in none DB error occure            
            }
        }
        #endregion

    } // end of class
} // end of namespace
