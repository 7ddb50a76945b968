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
	public class ProfilesDataContext : System.Data.Linq.DataContext
	{
		
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
    	public ProfilesDataContext() : 
    			base(global::MelnoLia.Common.Properties.Settings.Default.CoreDBConnectionString1, mappingSource)
    	{
    	}
    	
    	public ProfilesDataContext(string connection) : 
    			base(connection, mappingSource)
    	{
    	}
    	
    	public ProfilesDataContext(System.Data.IDbConnection connection) : 
    			base(connection, mappingSource)
    	{
    	}
    	
    	public ProfilesDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
    			base(connection, mappingSource)
    	{
    	}
    	
    	public ProfilesDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
    			base(connection, mappingSource)
    	{
    	}

		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spDMLGetProfilesList")]
		public ISingleResult<spDMLGetProfilesListResult> spDMLGetProfilesList([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ClientCertificateId", DbType="VarChar(100)")] string clientCertificateId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="RequestID", DbType="UniqueIdentifier")] System.Nullable<System.Guid> requestID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Active", DbType="Int")] System.Nullable<int> active)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), clientCertificateId, requestID, active);
			return ((ISingleResult<spDMLGetProfilesListResult>)(result.ReturnValue));
		}

		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spDMLProfileDeactivate")]
		public int spDMLProfileDeactivate([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ClientCertificateId", DbType="VarChar(100)")] string clientCertificateId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="RequestID", DbType="UniqueIdentifier")] System.Nullable<System.Guid> requestID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ProfileID", DbType="Int")] System.Nullable<int> profileID)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), clientCertificateId, requestID, profileID);
			return ((int)(result.ReturnValue));
		}

		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spDMLProfileActivate")]
		public int spDMLProfileActivate([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ClientCertificateId", DbType="VarChar(100)")] string clientCertificateId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="RequestID", DbType="UniqueIdentifier")] System.Nullable<System.Guid> requestID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ProfileID", DbType="Int")] System.Nullable<int> profileID)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), clientCertificateId, requestID, profileID);
			return ((int)(result.ReturnValue));
		}

        [global::System.Data.Linq.Mapping.FunctionAttribute(Name = "dbo.spDMLRegisterProfile")]
        public ISingleResult<spDMLRegisterProfileResult> spDMLRegisterProfile([global::System.Data.Linq.Mapping.ParameterAttribute(Name = "ClientCertificateId", DbType = "VarChar(100)")] string clientCertificateId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name = "RequestID", DbType = "UniqueIdentifier")] System.Nullable<System.Guid> requestID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name = "ProfileName", DbType = "VarChar(100)")] string profileName, [global::System.Data.Linq.Mapping.ParameterAttribute(Name = "ProfileData", DbType = "Xml")] XElement profileData, [global::System.Data.Linq.Mapping.ParameterAttribute(Name = "DataChecksum", DbType = "Int")] System.Nullable<int> dataChecksum, [global::System.Data.Linq.Mapping.ParameterAttribute(Name = "ProfileNumber", DbType = "Int")] System.Nullable<int> profileNumber, [global::System.Data.Linq.Mapping.ParameterAttribute(Name = "ProfileVersion", DbType = "Int")] System.Nullable<int> profileVersion, [global::System.Data.Linq.Mapping.ParameterAttribute(Name = "Active", DbType = "Bit")] System.Nullable<bool> active, [global::System.Data.Linq.Mapping.ParameterAttribute(Name = "HWVersion", DbType = "TinyInt")] System.Nullable<byte> hWVersion)
        {
            IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), clientCertificateId, requestID, profileName, profileData, dataChecksum, profileNumber, profileVersion, active, hWVersion);
            return ((ISingleResult<spDMLRegisterProfileResult>)(result.ReturnValue));
        }

		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spDMLGetProfileData")]
		public ISingleResult<spDMLGetProfileDataResult> spDMLGetProfileData([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ClientCertificateId", DbType="VarChar(100)")] string clientCertificateId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="RequestID", DbType="UniqueIdentifier")] System.Nullable<System.Guid> requestID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ProfileID", DbType="Int")] System.Nullable<int> profileID)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), clientCertificateId, requestID, profileID);
			return ((ISingleResult<spDMLGetProfileDataResult>)(result.ReturnValue));
		}
	}
    
    public class spDMLGetProfilesListResult
    {
        private int _ProfileID;

        private string _ProfileName;

        private string _ProfileVersionParameter;

        private bool _Active;

        public spDMLGetProfilesListResult()
        {
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ProfileID", DbType = "Int NOT NULL")]
        public int ProfileID
        {
            get
            {
                return this._ProfileID;
            }
            set
            {
                if ((this._ProfileID != value))
                {
                    this._ProfileID = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ProfileName", DbType = "VarChar(100) NOT NULL", CanBeNull = false)]
        public string ProfileName
        {
            get
            {
                return this._ProfileName;
            }
            set
            {
                if ((this._ProfileName != value))
                {
                    this._ProfileName = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ProfileVersionParameter", DbType = "VarChar(62)")]
        public string ProfileVersionParameter
        {
            get
            {
                return this._ProfileVersionParameter;
            }
            set
            {
                if ((this._ProfileVersionParameter != value))
                {
                    this._ProfileVersionParameter = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Active", DbType = "Bit NOT NULL")]
        public bool Active
        {
            get
            {
                return this._Active;
            }
            set
            {
                if ((this._Active != value))
                {
                    this._Active = value;
                }
            }
        }
    }


    public class spDMLRegisterProfileResult
    {
        private System.Nullable<decimal> _ProfileID;

        public spDMLRegisterProfileResult()
        {
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ProfileID", DbType = "Decimal(38,0)")]
        public System.Nullable<decimal> ProfileID
        {
            get
            {
                return this._ProfileID;
            }
            set
            {
                if ((this._ProfileID != value))
                {
                    this._ProfileID = value;
                }
            }
        }
    }

    public class spDMLGetProfileDataResult
    {
        private int _ProfileID;

        private string _ProfileName;

        private string _ProfileVersionParameter;

        private System.Xml.Linq.XElement _ProfileData;

        public spDMLGetProfileDataResult()
        {
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ProfileID", DbType = "Int NOT NULL")]
        public int ProfileID
        {
            get
            {
                return this._ProfileID;
            }
            set
            {
                if ((this._ProfileID != value))
                {
                    this._ProfileID = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ProfileName", DbType = "VarChar(255) NOT NULL", CanBeNull = false)]
        public string ProfileName
        {
            get
            {
                return this._ProfileName;
            }
            set
            {
                if ((this._ProfileName != value))
                {
                    this._ProfileName = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ProfileVersionParameter", DbType = "VarChar(62)")]
        public string ProfileVersionParameter
        {
            get
            {
                return this._ProfileVersionParameter;
            }
            set
            {
                if ((this._ProfileVersionParameter != value))
                {
                    this._ProfileVersionParameter = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ProfileData", DbType = "Xml NOT NULL", CanBeNull = false)]
        public System.Xml.Linq.XElement ProfileData
        {
            get
            {
                return this._ProfileData;
            }
            set
            {
                if ((this._ProfileData != value))
                {
                    this._ProfileData = value;
                }
            }
        }
    }
}
#pragma warning restore 1591
