namespace MelnoLia.Common.Entities
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
    using System.Reflection;
    using System.Linq.Expressions;
	using System;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="CoreDB")]
	public class UtilsDataContext : System.Data.Linq.DataContext
	{
		
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
		public UtilsDataContext() : 
				base(global::MelnoLia.Common.Properties.Settings.Default.CoreDBConnectionString1, mappingSource)
		{
		}
		
		public UtilsDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public UtilsDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		public UtilsDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public UtilsDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}

		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spCheckIfUnitExists")]
		public ISingleResult<spCheckIfUnitExistsResult> spCheckIfUnitExists([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ClientCertificateId", DbType="VarChar(30)")] string clientCertificateId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="RequestID", DbType="UniqueIdentifier")] System.Nullable<System.Guid> requestID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="UnitID", DbType="Int")] System.Nullable<int> unitID)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), clientCertificateId, requestID, unitID);
			return ((ISingleResult<spCheckIfUnitExistsResult>)(result.ReturnValue));
		}
	}

	public class spCheckIfUnitExistsResult
	{
		
		private System.Nullable<bool> _IsUnitExsits;
		
		public spCheckIfUnitExistsResult()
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
	}
}
#pragma warning restore 1591
