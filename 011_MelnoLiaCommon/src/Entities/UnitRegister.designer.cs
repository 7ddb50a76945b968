namespace MelnoLia.Common.Entities
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
    using System.Reflection;
    using System.Linq.Expressions;
	using System;
    using System.Xml.Linq;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="CoreDB")]
	public class UnitRegistrationDataContext : System.Data.Linq.DataContext
	{
		
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
    	public UnitRegistrationDataContext() : 
    			base(global::MelnoLia.Common.Properties.Settings.Default.CoreDBConnectionString1, mappingSource)
    	{
    	}
    	
    	public UnitRegistrationDataContext(string connection) : 
    			base(connection, mappingSource)
    	{
    	}
    	
    	public UnitRegistrationDataContext(System.Data.IDbConnection connection) : 
    			base(connection, mappingSource)
    	{
    	}
    	
    	public UnitRegistrationDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
    			base(connection, mappingSource)
    	{
    	}
    	
    	public UnitRegistrationDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
    			base(connection, mappingSource)
    	{
    	}

		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spDMLDeRegisterUnitToAdaptor")]
		public ISingleResult<spDMLDeRegisterUnitToAdaptorResult> spDMLDeRegisterUnitToAdaptor([global::System.Data.Linq.Mapping.ParameterAttribute(Name="UnitID", DbType="Int")] System.Nullable<int> unitID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="AdaptorName", DbType="NVarChar(50)")] string adaptorName, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ClientCertificateId", DbType="VarChar(30)")] string clientCertificateId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="RequestID", DbType="UniqueIdentifier")] System.Nullable<System.Guid> requestID)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), unitID, adaptorName, clientCertificateId, requestID);
			return ((ISingleResult<spDMLDeRegisterUnitToAdaptorResult>)(result.ReturnValue));
		}

		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spDMLRegisterUnitToAdaptor")]
		public ISingleResult<spDMLRegisterUnitToAdaptorResult> spDMLRegisterUnitToAdaptor([global::System.Data.Linq.Mapping.ParameterAttribute(Name="UnitID", DbType="Int")] System.Nullable<int> unitID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="AdaptorName", DbType="NVarChar(50)")] string adaptorName, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ClientCertificateId", DbType="VarChar(30)")] string clientCertificateId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="RequestID", DbType="UniqueIdentifier")] System.Nullable<System.Guid> requestID)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), unitID, adaptorName, clientCertificateId, requestID);
			return ((ISingleResult<spDMLRegisterUnitToAdaptorResult>)(result.ReturnValue));
		}

		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spDMLGetAdaptors")]
		public ISingleResult<spDMLGetAdaptorsResult> spDMLGetAdaptors([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ClientCertificateId", DbType="VarChar(30)")] string clientCertificateId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="RequestID", DbType="UniqueIdentifier")] System.Nullable<System.Guid> requestID)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), clientCertificateId, requestID);
			return ((ISingleResult<spDMLGetAdaptorsResult>)(result.ReturnValue));
		}

		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spDMLRegisterUnitsListToAdaptor")]
		public ISingleResult<spDMLRegisterUnitsListToAdaptorResult> spDMLRegisterUnitsListToAdaptor([global::System.Data.Linq.Mapping.ParameterAttribute(Name="AdaptorName", DbType="NVarChar(50)")] string adaptorName, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="XmlUnits", DbType="Xml")] XElement xmlUnits, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ClientCertificateId", DbType="VarChar(100)")] string clientCertificateId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="RequestID", DbType="UniqueIdentifier")] System.Nullable<System.Guid> requestID)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), adaptorName, xmlUnits, clientCertificateId, requestID);
			return ((ISingleResult<spDMLRegisterUnitsListToAdaptorResult>)(result.ReturnValue));
		}

		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spDMLDeRegisterUnitsListToAdaptor")]
		public ISingleResult<spDMLDeRegisterUnitsListToAdaptorResult> spDMLDeRegisterUnitsListToAdaptor([global::System.Data.Linq.Mapping.ParameterAttribute(Name="AdaptorName", DbType="NVarChar(50)")] string adaptorName, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="XmlUnits", DbType="Xml")] XElement xmlUnits, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ClientCertificateId", DbType="VarChar(100)")] string clientCertificateId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="RequestID", DbType="UniqueIdentifier")] System.Nullable<System.Guid> requestID)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), adaptorName, xmlUnits, clientCertificateId, requestID);
			return ((ISingleResult<spDMLDeRegisterUnitsListToAdaptorResult>)(result.ReturnValue));
		}

		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spDMLRegisterUnitIMEI")]
		public int spDMLRegisterUnitIMEI([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ClientCertificateId", DbType="VarChar(100)")] string clientCertificateId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="RequestID", DbType="UniqueIdentifier")] System.Nullable<System.Guid> requestID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IMEIMD5", DbType="VarBinary(16)")] System.Data.Linq.Binary iMEIMD5, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="SerialNumber", DbType="VarChar(10)")] string serialNumber, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IMSI", DbType="VarChar(20)")] string iMSI, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="SoftwareVersion", DbType="Int")] System.Nullable<int> softwareVersion)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), clientCertificateId, requestID, iMEIMD5, serialNumber, iMSI, softwareVersion);
			return ((int)(result.ReturnValue));
		}

		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.SpDMLUnitIdGenerator")]
		public int SpDMLUnitIdGenerator([global::System.Data.Linq.Mapping.ParameterAttribute(Name="AmmountOfUnits", DbType="Int")] System.Nullable<int> ammountOfUnits, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="MinimumId", DbType="Int")] System.Nullable<int> minimumId)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), ammountOfUnits, minimumId);
			return ((int)(result.ReturnValue));
		}
	}

	public class spDMLDeRegisterUnitToAdaptorResult
	{
		
		private System.Nullable<bool> _IsUnitExsits;
		
		private System.Nullable<bool> _IsAdaptorsExsits;
		
		private System.Nullable<bool> _IsRegisterUnitToAdaptorExsits;
		
		public spDMLDeRegisterUnitToAdaptorResult()
		{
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsAdaptorsExsits", DbType="Bit")]
		public System.Nullable<bool> IsAdaptorsExsits
		{
			get
			{
				return this._IsAdaptorsExsits;
			}
			set
			{
				if ((this._IsAdaptorsExsits != value))
				{
					this._IsAdaptorsExsits = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsRegisterUnitToAdaptorExsits", DbType="Bit")]
		public System.Nullable<bool> IsRegisterUnitToAdaptorExsits
		{
			get
			{
				return this._IsRegisterUnitToAdaptorExsits;
			}
			set
			{
				if ((this._IsRegisterUnitToAdaptorExsits != value))
				{
					this._IsRegisterUnitToAdaptorExsits = value;
				}
			}
		}
	}

	public class spDMLRegisterUnitToAdaptorResult
	{
		
		private System.Nullable<bool> _IsUnitExsits;
		
		private System.Nullable<bool> _IsAdaptorsExsits;
		
		private System.Nullable<bool> _IsRegisterUnitToAdaptorExsits;
		
		public spDMLRegisterUnitToAdaptorResult()
		{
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsAdaptorsExsits", DbType="Bit")]
		public System.Nullable<bool> IsAdaptorsExsits
		{
			get
			{
				return this._IsAdaptorsExsits;
			}
			set
			{
				if ((this._IsAdaptorsExsits != value))
				{
					this._IsAdaptorsExsits = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsRegisterUnitToAdaptorExsits", DbType="Bit")]
		public System.Nullable<bool> IsRegisterUnitToAdaptorExsits
		{
			get
			{
				return this._IsRegisterUnitToAdaptorExsits;
			}
			set
			{
				if ((this._IsRegisterUnitToAdaptorExsits != value))
				{
					this._IsRegisterUnitToAdaptorExsits = value;
				}
			}
		}
	}

	public class spDMLGetAdaptorsResult
	{
		
		private int _AdaptorID;
		
		private string _AdaptorName;
		
		private string _QueueName;
		
		public spDMLGetAdaptorsResult()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AdaptorID", DbType="Int NOT NULL")]
		public int AdaptorID
		{
			get
			{
				return this._AdaptorID;
			}
			set
			{
				if ((this._AdaptorID != value))
				{
					this._AdaptorID = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AdaptorName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string AdaptorName
		{
			get
			{
				return this._AdaptorName;
			}
			set
			{
				if ((this._AdaptorName != value))
				{
					this._AdaptorName = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_QueueName", DbType="NVarChar(50)")]
		public string QueueName
		{
			get
			{
				return this._QueueName;
			}
			set
			{
				if ((this._QueueName != value))
				{
					this._QueueName = value;
				}
			}
		}
	}

	public class spDMLRegisterUnitsListToAdaptorResult
	{
		
		private int _UnitId;
		
		private string _Error;
		
		public spDMLRegisterUnitsListToAdaptorResult()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Error", DbType="NVarChar(100)")]
		public string Error
		{
			get
			{
				return this._Error;
			}
			set
			{
				if ((this._Error != value))
				{
					this._Error = value;
				}
			}
		}
	}

	public class spDMLDeRegisterUnitsListToAdaptorResult
	{
		
		private int _UnitId;
		
		private string _Error;
		
		public spDMLDeRegisterUnitsListToAdaptorResult()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Error", DbType="NVarChar(100)")]
		public string Error
		{
			get
			{
				return this._Error;
			}
			set
			{
				if ((this._Error != value))
				{
					this._Error = value;
				}
			}
		}
	}
}
#pragma warning restore 1591
