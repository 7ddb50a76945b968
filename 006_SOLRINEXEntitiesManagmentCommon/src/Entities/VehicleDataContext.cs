/*
 * A LINQ to SQL DataContext that opens the vehicle database, exposes six entity tables for
 * querying and wraps nine stored procedures as typed methods. Each constructor hands the base
 * DataContext a connection, taken from application settings, from a string or from an existing
 * IDbConnection, together with a mapping source that reads the table, column and function
 * attributes. Queries written against the table properties are translated to SQL only when
 * enumerated. The procedure wrappers instead run at once through ExecuteMethodCall, and their
 * result is either a row set or the procedure's integer return value.
 */
namespace SOLRINEX.EntitiesManagment.Common.Entities {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Reflection;
	using System.Linq.Expressions;
	using System;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="Central_Dev2")]
	public class VehicleDataContext : System.Data.Linq.DataContext {
		
		/// <summary>
		/// Static, so every context built without an explicit mapping source shares one
		/// attribute-based mapping source and the model it builds.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
		/// <summary>
		/// Reads its connection string from the application's settings, so this overload needs that
		/// setting to be present in the configuration.
		/// </summary>
		public VehicleDataContext() : 
				base(global::SOLRINEX.EntitiesManagment.Common.Properties.Settings.Default.Central_Dev2ConnectionString1, mappingSource) {
		}
		
		public VehicleDataContext(string connection) : 
				base(connection, mappingSource) {
		}
		
		public VehicleDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource) {
		}
		
		/// <summary>
		/// The two overloads that take a MappingSource bypass the shared attribute mapping, so a
		/// caller can supply a different mapping, such as one loaded from XML.
		/// </summary>
		public VehicleDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource) {
		}
		
		public VehicleDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource) {
		}
		
		/// <summary>
		/// GetTable returns the context's table for the entity type, and nothing is queried until a
		/// LINQ expression over it is enumerated; all six table properties follow this pattern.
		/// </summary>
		public System.Data.Linq.Table<Unit> Units {
			get {
				return this.GetTable<Unit>();
			}
		}
		
		public System.Data.Linq.Table<spVehicle> spVehicles {
			get {
				return this.GetTable<spVehicle>();
			}
		}
		
		public System.Data.Linq.Table<User> Users {
			get {
				return this.GetTable<User>();
			}
		}
		
		public System.Data.Linq.Table<Organizational_Unit> Organizational_Units {
			get {
				return this.GetTable<Organizational_Unit>();
			}
		}
		
		public System.Data.Linq.Table<Vehicle_type> Vehicle_types {
			get {
				return this.GetTable<Vehicle_type>();
			}
		}
		
		public System.Data.Linq.Table<Vehicle> Vehicles {
			get {
				return this.GetTable<Vehicle>();
			}
		}
		
		/// <summary>
		/// Passing the current method's MethodInfo lets the context read this method's
		/// FunctionAttribute and ParameterAttribute to build the procedure call, and a parameter
		/// without an explicit Name is sent under its C# name. The arguments must therefore follow
		/// the declared parameter order, as they do in every wrapper below. The IDs arrive as one
		/// NVarChar(1000) string, not as a list.
		/// </summary>
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.S_GetVehiclesWithDrivingDataIDList")]
		public ISingleResult<S_GetVehiclesWithDrivingDataIDListResult> S_GetVehiclesWithDrivingDataIDList([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(1000)")] string vehiclesID) {
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), vehiclesID);
			// The returned rows can be enumerated only once, so materialize them, for example with
			// ToList, if they are needed again.
			return ((ISingleResult<S_GetVehiclesWithDrivingDataIDListResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.S_DeleteVehicle")]
		public int S_DeleteVehicle([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(1000)")] string vehiclesID) {
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), vehiclesID);
			// ReturnValue holds the procedure's RETURN value, which is cast straight to int.
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.S_GetVehicleByID")]
		public ISingleResult<spVehicle> S_GetVehicleByID([global::System.Data.Linq.Mapping.ParameterAttribute(Name="Id", DbType="Int")] System.Nullable<int> id) {
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), id);
			return ((ISingleResult<spVehicle>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spEMCheckDefaultDriver")]
		public ISingleResult<spEMCheckDefaultDriverResult> spEMCheckDefaultDriver([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> vehicleID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> driverId) {
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), vehicleID, driverId);
			return ((ISingleResult<spEMCheckDefaultDriverResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spEMGetVehicleDefaultDriver")]
		public ISingleResult<spEMGetVehicleDefaultDriverResult> spEMGetVehicleDefaultDriver([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(1000)")] string vehiclesID) {
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), vehiclesID);
			return ((ISingleResult<spEMGetVehicleDefaultDriverResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spEMCreateVehicle")]
		public ISingleResult<spVehicle> spEMCreateVehicle([global::System.Data.Linq.Mapping.ParameterAttribute(Name="OU_Id", DbType="Int")] System.Nullable<int> oU_Id, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Name", DbType="NChar(50)")] string name, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Safety_Rank", DbType="Float")] System.Nullable<double> safety_Rank, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Unit_Id", DbType="VarChar(10)")] string unit_Id, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Active", DbType="Bit")] System.Nullable<bool> active, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Default_Driver_Id", DbType="Int")] System.Nullable<int> default_Driver_Id, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Monitor", DbType="Bit")] System.Nullable<bool> monitor, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Registration_Plate", DbType="NVarChar(55)")] string registration_Plate, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Vin", DbType="NVarChar(55)")] string vin, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> vehicleTypeId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Identification_key", DbType="Bit")] System.Nullable<bool> identification_key, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Installation_Milage", DbType="Int")] System.Nullable<int> installation_Milage, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Accumulating_Milage", DbType="Int")] System.Nullable<int> accumulating_Milage, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Start_Date", DbType="DateTime")] System.Nullable<System.DateTime> start_Date, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Tree_Version_Description", DbType="VarChar(255)")] string tree_Version_Description) {
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), oU_Id, name, safety_Rank, unit_Id, active, default_Driver_Id, monitor, registration_Plate, vin, vehicleTypeId, identification_key, installation_Milage, accumulating_Milage, start_Date, tree_Version_Description);
			return ((ISingleResult<spVehicle>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spEMUpdateVehicle")]
		public int spEMUpdateVehicle([global::System.Data.Linq.Mapping.ParameterAttribute(Name="Id", DbType="Int")] System.Nullable<int> id, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="OU_Id", DbType="Int")] System.Nullable<int> oU_Id, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Name", DbType="NChar(50)")] string name, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Safety_Rank", DbType="Float")] System.Nullable<double> safety_Rank, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Unit_Id", DbType="VarChar(50)")] string unit_Id, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Active", DbType="Bit")] System.Nullable<bool> active, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Default_Driver_Id", DbType="Int")] System.Nullable<int> default_Driver_Id, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Monitor", DbType="Bit")] System.Nullable<bool> monitor, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Registration_Plate", DbType="NVarChar(55)")] string registration_Plate, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Vin", DbType="NVarChar(55)")] string vin, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Identification_key", DbType="Bit")] System.Nullable<bool> identification_key, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Installation_Milage", DbType="Int")] System.Nullable<int> installation_Milage, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Vehicle_Type_Id", DbType="Int")] System.Nullable<int> vehicle_Type_Id) {
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), id, oU_Id, name, safety_Rank, unit_Id, active, default_Driver_Id, monitor, registration_Plate, vin, identification_key, installation_Milage, vehicle_Type_Id);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spEMMoveVehicle")]
		public int spEMMoveVehicle([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> vehicleID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> newOrgUnit, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Bit")] System.Nullable<bool> isAssociatedDriversMoves, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Bit")] System.Nullable<bool> isAssociatedDallasesMoves) {
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), vehicleID, newOrgUnit, isAssociatedDriversMoves, isAssociatedDallasesMoves);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spEMGetVehicleList")]
		public ISingleResult<spVehicle> spEMGetVehicleList([global::System.Data.Linq.Mapping.ParameterAttribute(Name="OU_ID", DbType="Int")] System.Nullable<int> oU_ID) {
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), oU_ID);
			return ((ISingleResult<spVehicle>)(result.ReturnValue));
		}
	}
}
