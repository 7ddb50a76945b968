namespace MelnoLia.Common.Entities.BulkTables
{
	/// <summary>
	/// Task status codes as the Dal writes them into UplinkTasks.Status; the same codes as the
	/// protocol's TaskStatus.
	/// </summary>
	public enum TaskStatus : short
	{
		NotHandled = 0,
		Unprocessed = NotHandled
	}
	
	/// <summary>
	/// Task type codes as the Dal writes them into UplinkTasks.TaskType; the same codes as the
	/// protocol's TaskType (ReadParam, WriteParam, V5SoftwareUpgrade, V6SoftwareUpgrade).
	/// </summary>
	public enum TaskType : short
	{
		LiveGetParameter = 10,
		LiveSetParameter = 11,
		DistributeV5Package = 20,
		DistributeV3V4Package = 21
	}

	[global::System.Serializable()]
	public partial class UplinkTasksDataTable : global::System.Data.TypedTableBase<UplinkTasksRow>
	{
		
		private global::System.Data.DataColumn columnTaskId;
		
		private global::System.Data.DataColumn columnUnitId;
		
		private global::System.Data.DataColumn columnTaskType;
		
		private global::System.Data.DataColumn columnStatus;
		
		private global::System.Data.DataColumn columnStatusChangeTime;
		
		private global::System.Data.DataColumn columnData;
		
		private global::System.Data.DataColumn columnTotalPackets;
		
		private global::System.Data.DataColumn columnPacketsCompleted;
		
		private global::System.Data.DataColumn columnRetryCounter;
		
		private global::System.Data.DataColumn columnRetryDelayed;
		
		public UplinkTasksDataTable()
		{
			this.TableName = "UplinkTasks";
			this.BeginInit();
			this.InitClass();
			this.EndInit();
		}
		
		protected UplinkTasksDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
				base(info, context)
		{
			this.InitVars();
		}
		
		public global::System.Data.DataColumn TaskIdColumn
		{
			get
			{
				return this.columnTaskId;
			}
		}
		
		public global::System.Data.DataColumn UnitIdColumn
		{
			get
			{
				return this.columnUnitId;
			}
		}
		
		public global::System.Data.DataColumn TaskTypeColumn
		{
			get
			{
				return this.columnTaskType;
			}
		}
		
		public global::System.Data.DataColumn StatusColumn
		{
			get
			{
				return this.columnStatus;
			}
		}
		
		public global::System.Data.DataColumn StatusChangeTimeColumn
		{
			get
			{
				return this.columnStatusChangeTime;
			}
		}
		
		public global::System.Data.DataColumn DataColumn
		{
			get
			{
				return this.columnData;
			}
		}
		
		public global::System.Data.DataColumn TotalPacketsColumn
		{
			get
			{
				return this.columnTotalPackets;
			}
		}
		
		public global::System.Data.DataColumn PacketsCompletedColumn
		{
			get
			{
				return this.columnPacketsCompleted;
			}
		}
		
		public global::System.Data.DataColumn RetryCounterColumn
		{
			get
			{
				return this.columnRetryCounter;
			}
		}
		
		public global::System.Data.DataColumn RetryDelayedColumn
		{
			get
			{
				return this.columnRetryDelayed;
			}
		}
		
		public UplinkTasksRow NewUplinkTasksRow()
		{
			return ((UplinkTasksRow)(this.NewRow()));
		}
		
		public override global::System.Data.DataTable Clone()
		{
			UplinkTasksDataTable cln = ((UplinkTasksDataTable)(base.Clone()));
			cln.InitVars();
			return cln;
		}
		
		protected override global::System.Data.DataTable CreateInstance()
		{
			return new UplinkTasksDataTable();
		}
		
		internal void InitVars()
		{
			this.columnTaskId = base.Columns["TaskId"];
			this.columnUnitId = base.Columns["UnitId"];
			this.columnTaskType = base.Columns["TaskType"];
			this.columnStatus = base.Columns["Status"];
			this.columnStatusChangeTime = base.Columns["StatusChangeTime"];
			this.columnData = base.Columns["Data"];
			this.columnTotalPackets = base.Columns["TotalPackets"];
			this.columnPacketsCompleted = base.Columns["PacketsCompleted"];
			this.columnRetryCounter = base.Columns["RetryCounter"];
			this.columnRetryDelayed = base.Columns["RetryDelayed"];
		}
		
		private void InitClass()
		{
			this.columnTaskId = new global::System.Data.DataColumn("TaskId", typeof(System.Guid), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnTaskId);
			this.columnUnitId = new global::System.Data.DataColumn("UnitId", typeof(int), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnUnitId);
			this.columnTaskType = new global::System.Data.DataColumn("TaskType", typeof(short), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnTaskType);
			this.columnStatus = new global::System.Data.DataColumn("Status", typeof(short), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnStatus);
			this.columnStatusChangeTime = new global::System.Data.DataColumn("StatusChangeTime", typeof(System.DateTime), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnStatusChangeTime);
			this.columnData = new global::System.Data.DataColumn("Data", typeof(byte[]), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnData);
			this.columnTotalPackets = new global::System.Data.DataColumn("TotalPackets", typeof(short), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnTotalPackets);
			this.columnPacketsCompleted = new global::System.Data.DataColumn("PacketsCompleted", typeof(short), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnPacketsCompleted);
			this.columnRetryCounter = new global::System.Data.DataColumn("RetryCounter", typeof(int), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnRetryCounter);
			this.columnRetryDelayed = new global::System.Data.DataColumn("RetryDelayed", typeof(bool), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnRetryDelayed);
			this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
								this.columnTaskId}, true));
			this.columnTaskId.AllowDBNull = false;
			this.columnTaskId.Unique = true;
		}
		
		protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder)
		{
			return new UplinkTasksRow(builder);
		}
		
		protected override global::System.Type GetRowType()
		{
			return typeof(UplinkTasksRow);
		}
	}
	
	public partial class UplinkTasksRow : global::System.Data.DataRow
	{
		
		private UplinkTasksDataTable tableUplinkTasks;
		
		internal UplinkTasksRow(global::System.Data.DataRowBuilder rb) : 
				base(rb)
		{
			this.tableUplinkTasks = ((UplinkTasksDataTable)(this.Table));
		}
		
		public System.Guid TaskId
		{
			get
			{
				return ((System.Guid)(this[this.tableUplinkTasks.TaskIdColumn]));
			}
			set
			{
				this[this.tableUplinkTasks.TaskIdColumn] = value;
			}
		}
		
		public int UnitId
		{
			get
			{
				return ((int)(this[this.tableUplinkTasks.UnitIdColumn]));
			}
			set
			{
				this[this.tableUplinkTasks.UnitIdColumn] = value;
			}
		}
		
		public short TaskType
		{
			get
			{
				return ((short)(this[this.tableUplinkTasks.TaskTypeColumn]));
			}
			set
			{
				this[this.tableUplinkTasks.TaskTypeColumn] = value;
			}
		}
		
		public short Status
		{
			get
			{
				return ((short)(this[this.tableUplinkTasks.StatusColumn]));
			}
			set
			{
				this[this.tableUplinkTasks.StatusColumn] = value;
			}
		}
		
		public System.DateTime StatusChangeTime
		{
			get
			{
				return ((System.DateTime)(this[this.tableUplinkTasks.StatusChangeTimeColumn]));
			}
			set
			{
				this[this.tableUplinkTasks.StatusChangeTimeColumn] = value;
			}
		}
		
		public byte[] Data
		{
			get
			{
				return ((byte[])(this[this.tableUplinkTasks.DataColumn]));
			}
			set
			{
				this[this.tableUplinkTasks.DataColumn] = value;
			}
		}
		
		public short TotalPackets
		{
			get
			{
				return ((short)(this[this.tableUplinkTasks.TotalPacketsColumn]));
			}
			set
			{
				this[this.tableUplinkTasks.TotalPacketsColumn] = value;
			}
		}
		
		public short PacketsCompleted
		{
			get
			{
				return ((short)(this[this.tableUplinkTasks.PacketsCompletedColumn]));
			}
			set
			{
				this[this.tableUplinkTasks.PacketsCompletedColumn] = value;
			}
		}
		
		public int RetryCounter
		{
			get
			{
				return ((int)(this[this.tableUplinkTasks.RetryCounterColumn]));
			}
			set
			{
				this[this.tableUplinkTasks.RetryCounterColumn] = value;
			}
		}
		
		public bool RetryDelayed
		{
			get
			{
				return ((bool)(this[this.tableUplinkTasks.RetryDelayedColumn]));
			}
			set
			{
				this[this.tableUplinkTasks.RetryDelayedColumn] = value;
			}
		}
	}

	[global::System.Serializable()]
	public partial class vsynUnitsDataTable : global::System.Data.TypedTableBase<vsynUnitsRow>
	{
		
		private global::System.Data.DataColumn columnU_Id;
		
		private global::System.Data.DataColumn columnU_Version;
		
		private global::System.Data.DataColumn columnU_Active;
		
		private global::System.Data.DataColumn columnU_IsBlocked;
		
		private global::System.Data.DataColumn columnPrm_Dsp_Trp;
		
		private global::System.Data.DataColumn columnPrm_Dsp_Vcl;
		
		private global::System.Data.DataColumn columnPrm_Dsp_Event;
		
		private global::System.Data.DataColumn columnIMEI;
		
		private global::System.Data.DataColumn columnIMEIMD5;
		
		private global::System.Data.DataColumn columnIMSI;
		
		private global::System.Data.DataColumn columnUnitSerial;
		
		private global::System.Data.DataColumn columnSoftwareVersion;
		
		private global::System.Data.DataColumn columnUnitEnrollmentTime;
		
		private global::System.Data.DataColumn columnUnitRegistrationTime;
		
		public vsynUnitsDataTable()
		{
			this.TableName = "vsynUnits";
			this.BeginInit();
			this.InitClass();
			this.EndInit();
		}
		
		protected vsynUnitsDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
				base(info, context)
		{
			this.InitVars();
		}
		
		public global::System.Data.DataColumn U_IdColumn
		{
			get
			{
				return this.columnU_Id;
			}
		}
		
		public global::System.Data.DataColumn U_VersionColumn
		{
			get
			{
				return this.columnU_Version;
			}
		}
		
		public global::System.Data.DataColumn U_ActiveColumn
		{
			get
			{
				return this.columnU_Active;
			}
		}
		
		public global::System.Data.DataColumn U_IsBlockedColumn
		{
			get
			{
				return this.columnU_IsBlocked;
			}
		}
		
		public global::System.Data.DataColumn Prm_Dsp_TrpColumn
		{
			get
			{
				return this.columnPrm_Dsp_Trp;
			}
		}
		
		public global::System.Data.DataColumn Prm_Dsp_VclColumn
		{
			get
			{
				return this.columnPrm_Dsp_Vcl;
			}
		}
		
		public global::System.Data.DataColumn Prm_Dsp_EventColumn
		{
			get
			{
				return this.columnPrm_Dsp_Event;
			}
		}
		
		public global::System.Data.DataColumn IMEIColumn
		{
			get
			{
				return this.columnIMEI;
			}
		}
		
		public global::System.Data.DataColumn IMEIMD5Column
		{
			get
			{
				return this.columnIMEIMD5;
			}
		}
		
		public global::System.Data.DataColumn IMSIColumn
		{
			get
			{
				return this.columnIMSI;
			}
		}
		
		public global::System.Data.DataColumn UnitSerialColumn
		{
			get
			{
				return this.columnUnitSerial;
			}
		}
		
		public global::System.Data.DataColumn SoftwareVersionColumn
		{
			get
			{
				return this.columnSoftwareVersion;
			}
		}
		
		public global::System.Data.DataColumn UnitEnrollmentTimeColumn
		{
			get
			{
				return this.columnUnitEnrollmentTime;
			}
		}
		
		public global::System.Data.DataColumn UnitRegistrationTimeColumn
		{
			get
			{
				return this.columnUnitRegistrationTime;
			}
		}
		
		public vsynUnitsRow NewvsynUnitsRow()
		{
			return ((vsynUnitsRow)(this.NewRow()));
		}
		
		public override global::System.Data.DataTable Clone()
		{
			vsynUnitsDataTable cln = ((vsynUnitsDataTable)(base.Clone()));
			cln.InitVars();
			return cln;
		}
		
		protected override global::System.Data.DataTable CreateInstance()
		{
			return new vsynUnitsDataTable();
		}
		
		internal void InitVars()
		{
			this.columnU_Id = base.Columns["U_Id"];
			this.columnU_Version = base.Columns["U_Version"];
			this.columnU_Active = base.Columns["U_Active"];
			this.columnU_IsBlocked = base.Columns["U_IsBlocked"];
			this.columnPrm_Dsp_Trp = base.Columns["Prm_Dsp_Trp"];
			this.columnPrm_Dsp_Vcl = base.Columns["Prm_Dsp_Vcl"];
			this.columnPrm_Dsp_Event = base.Columns["Prm_Dsp_Event"];
			this.columnIMEI = base.Columns["IMEI"];
			this.columnIMEIMD5 = base.Columns["IMEIMD5"];
			this.columnIMSI = base.Columns["IMSI"];
			this.columnUnitSerial = base.Columns["UnitSerial"];
			this.columnSoftwareVersion = base.Columns["SoftwareVersion"];
			this.columnUnitEnrollmentTime = base.Columns["UnitEnrollmentTime"];
			this.columnUnitRegistrationTime = base.Columns["UnitRegistrationTime"];
		}
		
		private void InitClass()
		{
			this.columnU_Id = new global::System.Data.DataColumn("U_Id", typeof(string), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnU_Id);
			this.columnU_Version = new global::System.Data.DataColumn("U_Version", typeof(short), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnU_Version);
			this.columnU_Active = new global::System.Data.DataColumn("U_Active", typeof(bool), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnU_Active);
			this.columnU_IsBlocked = new global::System.Data.DataColumn("U_IsBlocked", typeof(bool), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnU_IsBlocked);
			this.columnPrm_Dsp_Trp = new global::System.Data.DataColumn("Prm_Dsp_Trp", typeof(bool), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnPrm_Dsp_Trp);
			this.columnPrm_Dsp_Vcl = new global::System.Data.DataColumn("Prm_Dsp_Vcl", typeof(bool), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnPrm_Dsp_Vcl);
			this.columnPrm_Dsp_Event = new global::System.Data.DataColumn("Prm_Dsp_Event", typeof(bool), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnPrm_Dsp_Event);
			this.columnIMEI = new global::System.Data.DataColumn("IMEI", typeof(string), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnIMEI);
			this.columnIMEIMD5 = new global::System.Data.DataColumn("IMEIMD5", typeof(byte[]), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnIMEIMD5);
			this.columnIMSI = new global::System.Data.DataColumn("IMSI", typeof(string), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnIMSI);
			this.columnUnitSerial = new global::System.Data.DataColumn("UnitSerial", typeof(string), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnUnitSerial);
			this.columnSoftwareVersion = new global::System.Data.DataColumn("SoftwareVersion", typeof(int), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnSoftwareVersion);
			this.columnUnitEnrollmentTime = new global::System.Data.DataColumn("UnitEnrollmentTime", typeof(System.DateTime), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnUnitEnrollmentTime);
			this.columnUnitRegistrationTime = new global::System.Data.DataColumn("UnitRegistrationTime", typeof(System.DateTime), null, global::System.Data.MappingType.Element);
			base.Columns.Add(this.columnUnitRegistrationTime);
			this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
								this.columnU_Id}, true));
			this.columnU_Id.AllowDBNull = false;
			this.columnU_Id.Unique = true;
		}
		
		protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder)
		{
			return new vsynUnitsRow(builder);
		}
		
		protected override global::System.Type GetRowType()
		{
			return typeof(vsynUnitsRow);
		}
	}
	
	public partial class vsynUnitsRow : global::System.Data.DataRow
	{
		
		private vsynUnitsDataTable tablevsynUnits;
		
		internal vsynUnitsRow(global::System.Data.DataRowBuilder rb) : 
				base(rb)
		{
			this.tablevsynUnits = ((vsynUnitsDataTable)(this.Table));
		}
		
		public string U_Id
		{
			get
			{
				return ((string)(this[this.tablevsynUnits.U_IdColumn]));
			}
			set
			{
				this[this.tablevsynUnits.U_IdColumn] = value;
			}
		}
		
		public short U_Version
		{
			get
			{
				return ((short)(this[this.tablevsynUnits.U_VersionColumn]));
			}
			set
			{
				this[this.tablevsynUnits.U_VersionColumn] = value;
			}
		}
		
		public bool U_Active
		{
			get
			{
				return ((bool)(this[this.tablevsynUnits.U_ActiveColumn]));
			}
			set
			{
				this[this.tablevsynUnits.U_ActiveColumn] = value;
			}
		}
		
		public bool U_IsBlocked
		{
			get
			{
				return ((bool)(this[this.tablevsynUnits.U_IsBlockedColumn]));
			}
			set
			{
				this[this.tablevsynUnits.U_IsBlockedColumn] = value;
			}
		}
		
		public bool Prm_Dsp_Trp
		{
			get
			{
				return ((bool)(this[this.tablevsynUnits.Prm_Dsp_TrpColumn]));
			}
			set
			{
				this[this.tablevsynUnits.Prm_Dsp_TrpColumn] = value;
			}
		}
		
		public bool Prm_Dsp_Vcl
		{
			get
			{
				return ((bool)(this[this.tablevsynUnits.Prm_Dsp_VclColumn]));
			}
			set
			{
				this[this.tablevsynUnits.Prm_Dsp_VclColumn] = value;
			}
		}
		
		public bool Prm_Dsp_Event
		{
			get
			{
				return ((bool)(this[this.tablevsynUnits.Prm_Dsp_EventColumn]));
			}
			set
			{
				this[this.tablevsynUnits.Prm_Dsp_EventColumn] = value;
			}
		}
		
		public string IMEI
		{
			get
			{
				return ((string)(this[this.tablevsynUnits.IMEIColumn]));
			}
			set
			{
				this[this.tablevsynUnits.IMEIColumn] = value;
			}
		}
		
		public byte[] IMEIMD5
		{
			get
			{
				return ((byte[])(this[this.tablevsynUnits.IMEIMD5Column]));
			}
			set
			{
				this[this.tablevsynUnits.IMEIMD5Column] = value;
			}
		}
		
		public string IMSI
		{
			get
			{
				return ((string)(this[this.tablevsynUnits.IMSIColumn]));
			}
			set
			{
				this[this.tablevsynUnits.IMSIColumn] = value;
			}
		}
		
		public string UnitSerial
		{
			get
			{
				return ((string)(this[this.tablevsynUnits.UnitSerialColumn]));
			}
			set
			{
				this[this.tablevsynUnits.UnitSerialColumn] = value;
			}
		}
		
		public int SoftwareVersion
		{
			get
			{
				return ((int)(this[this.tablevsynUnits.SoftwareVersionColumn]));
			}
			set
			{
				this[this.tablevsynUnits.SoftwareVersionColumn] = value;
			}
		}
		
		public System.DateTime UnitEnrollmentTime
		{
			get
			{
				return ((System.DateTime)(this[this.tablevsynUnits.UnitEnrollmentTimeColumn]));
			}
			set
			{
				this[this.tablevsynUnits.UnitEnrollmentTimeColumn] = value;
			}
		}
		
		public System.DateTime UnitRegistrationTime
		{
			get
			{
				return ((System.DateTime)(this[this.tablevsynUnits.UnitRegistrationTimeColumn]));
			}
			set
			{
				this[this.tablevsynUnits.UnitRegistrationTimeColumn] = value;
			}
		}
	}
}
