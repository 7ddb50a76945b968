#pragma warning disable 1591

namespace MelnoLia.Common.Entities
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Data.SqlClient;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Linq.Expressions;
	using System;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="CoreDB")]
	public partial class UnitTasksDataContext : System.Data.Linq.DataContext
	{
		
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    #endregion
		
		public UnitTasksDataContext() : 
				base(global::MelnoLia.Common.Properties.Settings.Default.CoreDBConnectionString1, mappingSource)
		{
			OnCreated();
		}
		
		public UnitTasksDataContext(string connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public UnitTasksDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public UnitTasksDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public UnitTasksDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public System.Data.Linq.Table<Task> Tasks
		{
			get
			{
				return this.GetTable<Task>();
			}
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spDMLInsertTask")]
		public ISingleResult<spDMLInsertTaskResult> spDMLInsertTask([global::System.Data.Linq.Mapping.ParameterAttribute(Name="UnitID", DbType="Int")] System.Nullable<int> unitID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="Message", DbType="VarChar(3000)")] string message, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ClientCertificateId", DbType="VarChar(100)")] string clientCertificateId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="RequestID", DbType="UniqueIdentifier")] System.Nullable<System.Guid> requestID)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), unitID, message, clientCertificateId, requestID);
			return ((ISingleResult<spDMLInsertTaskResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spDMLGetTaskStatus")]
		public ISingleResult<spDMLGetTaskStatusResult> spDMLGetTaskStatus([global::System.Data.Linq.Mapping.ParameterAttribute(Name="TaskId", DbType="UniqueIdentifier")] System.Nullable<System.Guid> taskId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ClientCertificateId", DbType="VarChar(100)")] string clientCertificateId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="RequestID", DbType="UniqueIdentifier")] System.Nullable<System.Guid> requestID)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), taskId, clientCertificateId, requestID);
			return ((ISingleResult<spDMLGetTaskStatusResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.spDMLGetTasks")]
		public ISingleResult<Task> spDMLGetTasks([global::System.Data.Linq.Mapping.ParameterAttribute(Name="UnitId", DbType="Int")] System.Nullable<int> unitId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="TaskStatus", DbType="Int")] System.Nullable<int> taskStatus, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="ClientCertificateId", DbType="VarChar(100)")] string clientCertificateId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="RequestID", DbType="UniqueIdentifier")] System.Nullable<System.Guid> requestID)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), unitId, taskStatus, clientCertificateId, requestID);
			return ((ISingleResult<Task>)(result.ReturnValue));
		}


        [global::System.Data.Linq.Mapping.FunctionAttribute(Name = "dbo.spDMLUpdateTask")]
        public List<UpdateTaskResult> spDMLUpdateTask(DataTable uplinkTasks, string certificateName,Guid requestId)
        {
            using (SqlConnection conn = new SqlConnection(Connection.ConnectionString))
            {
                SqlCommand cmd = new SqlCommand("spDMLUpdateTask", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter p1 = cmd.Parameters.AddWithValue("@InputTableUpdateVal", uplinkTasks);
                cmd.Parameters.AddWithValue("@ClientCertificateId", certificateName);
                cmd.Parameters.AddWithValue("@RequestID", requestId);

                p1.SqlDbType = System.Data.SqlDbType.Structured;
                p1.TypeName = "TableTypeUpdateTaskStatus";
                conn.Open();
                SqlDataReader r = cmd.ExecuteReader();
                List<UpdateTaskResult> result = new List<UpdateTaskResult>();
                SOLRINEX.Framework.Protocol.App.Messages.General.AppBulkMessage buldMessage = new SOLRINEX.Framework.Protocol.App.Messages.General.AppBulkMessage();
              int i=0;             
                while(r.Read())
                {
                    result.Add(new UpdateTaskResult(){TaskID=new Guid(r["TaskID"].ToString()),IsTaskExists=Convert.ToBoolean(r["IsTaskExists"]),OldTaskStatus=Convert.ToByte(r["OldTaskStatus"]),IsChange=Convert.ToBoolean(r["IsChange"])});
                    if (uplinkTasks.Rows[i]["TaskStatus"] != DBNull.Value && Convert.ToInt16(uplinkTasks.Rows[i]["TaskStatus"]) == (short)SOLRINEX.Framework.Protocol.App.Interface.Messages.Unit.Tasks.TaskStatus.Cancelled)
                        {                          
                            if (uplinkTasks.Rows.Count == 1)
                                MessageDistributer.DistributeDataMessage(new SOLRINEX.Framework.Protocol.App.Messages.Unit.Tasks.CancelTaskMessage(result[i].TaskID.Value,Convert.ToInt32(r["UnitID"])));
                            else
                                buldMessage.Add(new SOLRINEX.Framework.Protocol.App.Messages.Unit.Tasks.CancelTaskMessage(result[i].TaskID.Value,Convert.ToInt32(r["UnitID"])));
                        }
                        i++;
                }
                if (buldMessage.Count > 0)
                    MessageDistributer.DistributeDataMessage(buldMessage);
                return result;
            }

        }
	}

    [global::System.Data.Linq.Mapping.TableAttribute(Name="")]
    public class Task
	{
		
		private System.Guid _TaskId;
		
		private SOLRINEX.Framework.Protocol.App.Interface.Messages.Unit.Tasks.TaskType _TaskType;
		
		private int _UnitId;
		
		private SOLRINEX.Framework.Protocol.App.Interface.Messages.Unit.Tasks.TaskStatus _Status;
		
		private System.DateTime _StatusChangeTime;
		
		private byte[] _Data;
		
		private short _PacketsCompleted;
		
		public Task()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TaskId", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid TaskId
		{
			get
			{
				return this._TaskId;
			}
			set
			{
				if ((this._TaskId != value))
				{
					this._TaskId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TaskType", DbType="SmallInt NOT NULL", CanBeNull=false)]
		public SOLRINEX.Framework.Protocol.App.Interface.Messages.Unit.Tasks.TaskType TaskType
		{
			get
			{
				return this._TaskType;
			}
			set
			{
				if ((this._TaskType != value))
				{
					this._TaskType = value;
				}
			}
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="SmallInt NOT NULL", CanBeNull=false)]
		public SOLRINEX.Framework.Protocol.App.Interface.Messages.Unit.Tasks.TaskStatus Status
		{
			get
			{
				return this._Status;
			}
			set
			{
				if ((this._Status != value))
				{
					this._Status = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StatusChangeTime", DbType="DateTime NOT NULL")]
		public System.DateTime StatusChangeTime
		{
			get
			{
				return this._StatusChangeTime;
			}
			set
			{
				if ((this._StatusChangeTime != value))
				{
					this._StatusChangeTime = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Data", DbType="VarBinary(1500) NOT NULL", CanBeNull=false)]
		public byte[] Data
		{
			get
			{
				return this._Data;
			}
			set
			{
				if ((this._Data != value))
				{
					this._Data = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PacketsCompleted", DbType="SmallInt NOT NULL")]
		public short PacketsCompleted
		{
			get
			{
				return this._PacketsCompleted;
			}
			set
			{
				if ((this._PacketsCompleted != value))
				{
					this._PacketsCompleted = value;
				}
			}
		}
	}

    public class spDMLInsertTaskResult
	{
		
		private System.Nullable<System.Guid> _TaskID;
		
		public spDMLInsertTaskResult()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TaskID", DbType="UniqueIdentifier")]
		public System.Nullable<System.Guid> TaskID
		{
			get
			{
				return this._TaskID;
			}
			set
			{
				if ((this._TaskID != value))
				{
					this._TaskID = value;
				}
			}
		}
	}
	
	public class spDMLGetTaskStatusResult
	{
		
		private short _Status;
		
		private System.DateTime _StatusChangeTime;
		
		private System.Nullable<decimal> _PrecetageDone;
		
		public spDMLGetTaskStatusResult()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="SmallInt NOT NULL")]
		public short Status
		{
			get
			{
				return this._Status;
			}
			set
			{
				if ((this._Status != value))
				{
					this._Status = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StatusChangeTime", DbType="DateTime NOT NULL")]
		public System.DateTime StatusChangeTime
		{
			get
			{
				return this._StatusChangeTime;
			}
			set
			{
				if ((this._StatusChangeTime != value))
				{
					this._StatusChangeTime = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PrecetageDone", DbType="Decimal(16,7)")]
		public System.Nullable<decimal> PrecetageDone
		{
			get
			{
				return this._PrecetageDone;
			}
			set
			{
				if ((this._PrecetageDone != value))
				{
					this._PrecetageDone = value;
				}
			}
		}
	}
}
#pragma warning restore 1591
