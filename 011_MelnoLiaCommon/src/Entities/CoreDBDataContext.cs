/*
 * LINQ to SQL data context for the CoreDB database that exposes the DeviceParameter table as a
 * query root and wraps three stored procedures as typed methods. Each procedure method passes its
 * own reflected MethodInfo and its arguments to ExecuteMethodCall, which builds the call from the
 * Function and Parameter attributes. The rows come back as instances of the three result classes
 * declared after the context. One procedure also returns a task id through an output parameter,
 * which is read back by position after the call runs.
 */
using System;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Reflection;
using System.Xml.Linq;
using MelnoLia.Common.Entities;
using MelnoLia.Common.Properties;

namespace MelnoLia.Common.Entities
{
	/// <summary>
	/// The connection in use comes from the constructor argument, or from application settings for
	/// the parameterless constructor.
	/// </summary>
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="CoreDB")]
	public class UnitParametersDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// Static, so the attribute-based mapping is built once and reused by every context made
		/// with the shorter constructors; the two overloads that take a MappingSource use the
		/// caller's instead.
		/// </summary>
		private static MappingSource mappingSource = new AttributeMappingSource();
		
    public UnitParametersDataContext() : 
				base(Settings.Default.CoreDBConnectionString2, mappingSource)
		{
		}
		
		public UnitParametersDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public UnitParametersDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		public UnitParametersDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public UnitParametersDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}

        /// <summary>
        /// Each read returns the table object from GetTable; queries against it run only when
        /// enumerated, and inserted or changed DeviceParameter objects are written on
        /// SubmitChanges.
        /// </summary>
        public System.Data.Linq.Table<DeviceParameter> DeviceParameters
		{
			get
			{
				return this.GetTable<DeviceParameter>();
			}
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spOTAGetParamVal")]
        public ISingleResult<spOTAGetParamValResult> spOTAGetParamVal([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ClientCertificateId", DbType="VarChar(30)")] string clientCertificateId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="RequestID", DbType="UniqueIdentifier")] System.Nullable<System.Guid> requestID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="UnitID", DbType="Int")] System.Nullable<int> unitID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ParameterName", DbType="VarChar(50)")] string parameterName)
		{
            // GetCurrentMethod yields this method, whose Function and Parameter attributes name
            // the procedure and its typed parameters; the arguments must be passed in the same
            // order as the method's parameters.
            IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())),
									clientCertificateId,
									requestID,
									unitID,
									parameterName);
            // The result is one sequence of spOTAGetParamValResult rows, which can be enumerated
            // only once.
            return ((ISingleResult<spOTAGetParamValResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spOTASendUplinkBuffer")]
        public ISingleResult<spOTASendUplinkBufferResult> spOTASendUplinkBuffer([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ClientCertificateId", DbType="VarChar(30)")] string clientCertificateId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="RequestID", DbType="UniqueIdentifier")] System.Nullable<System.Guid> requestID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="UnitID", DbType="Int")] System.Nullable<int> unitID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Buffer", DbType="VarBinary(1500)")] System.Data.Linq.Binary buffer, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="BufferLength", DbType="Int")] System.Nullable<int> bufferLength, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="TaskTypeId", DbType="TinyInt")] System.Nullable<byte> taskTypeId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="TaskID", DbType="UniqueIdentifier")] ref System.Nullable<System.Guid> taskID)
		{
            IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())),
									clientCertificateId,
									requestID,
									unitID,
									buffer,
									bufferLength,
									taskTypeId,
									taskID);
            // Index 6 is the zero-based position of taskID in this method's parameter list, so the
            // value the procedure writes back replaces the caller's ref argument; reordering the
            // parameters would require changing this index.
            taskID = ((System.Nullable<System.Guid>)(result.GetParameterValue(6)));
            return ((ISingleResult<spOTASendUplinkBufferResult>)(result.ReturnValue));
		}
		
		/// <summary>
		/// The units are passed as one XElement bound to an Xml parameter, and each returned row
		/// carries a UnitId, a parameter name and value, and two nullable flags.
		/// </summary>
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spDMLGetUnitsParamVal")]
        public ISingleResult<spDMLGetUnitsParamValResult> spDMLGetUnitsParamVal([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ParameterName", DbType="NVarChar(50)")] string parameterName, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="XmlUnits", DbType="Xml")] XElement xmlUnits, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ClientCertificateId", DbType="VarChar(100)")] string clientCertificateId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="RequestID", DbType="UniqueIdentifier")] System.Nullable<System.Guid> requestID)
		{
            IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())),
									parameterName,
									xmlUnits,
									clientCertificateId,
									requestID);
            return ((ISingleResult<spDMLGetUnitsParamValResult>)(result.ReturnValue));
		}
	}
	
	/// <summary>
	/// Row shape for spOTAGetParamVal: a nullable text value and a nullable timestamp. The Column
	/// attributes name the backing fields as Storage, so materialization writes the fields directly
	/// rather than going through the setters.
	/// </summary>
	public class spOTAGetParamValResult
	{
		
		private string _Parameter_Value;
		
		private System.Nullable<System.DateTime> _Time_Stamp;
		
		public spOTAGetParamValResult()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Parameter_Value", DbType="VarChar(50)")]
		public string Parameter_Value
		{
			get
			{
				return this._Parameter_Value;
			}
			set
			{
				// Assigns only when the value differs; no change notification is raised, because
				// these result rows are not tracked entities.
				if ((this._Parameter_Value != value))
				{
					this._Parameter_Value = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Time_Stamp", DbType="DateTime")]
		public System.Nullable<System.DateTime> Time_Stamp
		{
			get
			{
				return this._Time_Stamp;
			}
			set
			{
				if ((this._Time_Stamp != value))
				{
					this._Time_Stamp = value;
				}
			}
		}
	}
	
	/// <summary>
	/// Row shape for spOTASendUplinkBuffer: a nullable integer code and a message of up to 1000
	/// characters.
	/// </summary>
	public class spOTASendUplinkBufferResult
	{
		
		private System.Nullable<int> _error1;
		
		private string _msg;
		
		public spOTASendUplinkBufferResult()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_error1", DbType="Int")]
		public System.Nullable<int> error1
		{
			get
			{
				return this._error1;
			}
			set
			{
				if ((this._error1 != value))
				{
					this._error1 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_msg", DbType="VarChar(1000)")]
		public string msg
		{
			get
			{
				return this._msg;
			}
			set
			{
				if ((this._msg != value))
				{
					this._msg = value;
				}
			}
		}
	}
	
	/// <summary>
	/// Row shape for spDMLGetUnitsParamVal; UnitId is the only non-nullable column, so a row with
	/// NULL there cannot be materialized into this type.
	/// </summary>
	public class spDMLGetUnitsParamValResult
	{
		
		private int _UnitId;
		
		private string _ParameterValue;
		
		private string _ParameterName;
		
		private System.Nullable<bool> _IsUnitExsits;
		
		private System.Nullable<bool> _IsParamNameExsits;
		
		public spDMLGetUnitsParamValResult()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UnitId", DbType="Int NOT NULL")]
		public int UnitId
		{
			get
			{
				return this._UnitId;
			}
			set
			{
				if ((this._UnitId != value))
				{
					this._UnitId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParameterValue", DbType="VarChar(50)")]
		public string ParameterValue
		{
			get
			{
				return this._ParameterValue;
			}
			set
			{
				if ((this._ParameterValue != value))
				{
					this._ParameterValue = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParameterName", DbType="VarChar(50)")]
		public string ParameterName
		{
			get
			{
				return this._ParameterName;
			}
			set
			{
				if ((this._ParameterName != value))
				{
					this._ParameterName = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsUnitExsits", DbType="Bit")]
		public System.Nullable<bool> IsUnitExsits
		{
			get
			{
				return this._IsUnitExsits;
			}
			set
			{
				if ((this._IsUnitExsits != value))
				{
					this._IsUnitExsits = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsParamNameExsits", DbType="Bit")]
		public System.Nullable<bool> IsParamNameExsits
		{
			get
			{
				return this._IsParamNameExsits;
			}
			set
			{
				if ((this._IsParamNameExsits != value))
				{
					this._IsParamNameExsits = value;
				}
			}
		}

    }
}
