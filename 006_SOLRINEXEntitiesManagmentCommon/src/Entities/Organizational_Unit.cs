/*
 * Maps each row of the dbo.Organizational_Unit table to an object that LINQ to SQL can load, track
 * and save, and links each unit to its parent unit, its child units, its users and its vehicles.
 * Every column property raises PropertyChanging before it stores a new value and PropertyChanged
 * after it, and does neither when the value is unchanged. The parent reference and the child
 * collection are two ends of one self-join on Parent_Id. The collection callbacks and the parent
 * setter update each other, so changing either side leaves both sides and Parent_Id in agreement.
 * Parent_Id can be written directly only while no parent object has been loaded or assigned.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel;

namespace SOLRINEX.EntitiesManagment.Common.Entities
{
	/// <summary>
	/// The table name ties the class to its database table, and each property's column mapping
	/// names its backing field as storage, so the context can read and write the fields directly
	/// without going through the setters.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Organizational_Unit")]
	public class Organizational_Unit : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One instance is shared by every unit and every PropertyChanging event, so listeners get
		/// an empty property name and learn only that this object is about to change, not which
		/// member.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private System.Nullable<int> _Parent_Id;
		
		private string _Name;
		
		private System.Nullable<System.DateTime> _Create_Date;
		
		private int _Target_Safety_Level;
		
		private System.Nullable<bool> _In_Vehicle_Display;
		
		private int _Speed_Limit;
		
		private System.Nullable<int> _Speed_Limit_Audio_Alert;
		
		private System.Nullable<int> _Speed_Limit_Early_Threshold;
		
		private System.Nullable<int> _Speed_Limit_Early_Audio_Alert;
		
		private System.Nullable<bool> _Speed_Limit_Early_Visual_Alert;
		
		/// <summary>
		/// Binary holds the raw bytes of the Image column and can be null when the column is null.
		/// </summary>
		private System.Data.Linq.Binary _Logo;
		
		private System.Nullable<int> _Auto_Associate_Uindentified_Trips;
		
		private System.Nullable<int> _Reset_Timer_Interval;

		private System.Nullable<bool> _Unidentified_Trip_Alert;

		private System.Nullable<bool> _Active;
		
		private System.Nullable<int> _Region_id;
		
		private byte _Measurement_Units;
		
		private System.Nullable<bool> _Is_Vehicle_Label_Required;
		
		private System.Nullable<bool> _Is_Registration_Plate_Required;
		
		private System.Nullable<bool> _Is_VIN_Required;
		
		private bool _EnableOverridePolicy;
		
		private bool _EnableOverridePreference;
		
		private System.Nullable<bool> _EmailRouting;
		
		private System.Nullable<int> _Define_Recipient;
		
		private string _Other;
		
		private System.Nullable<bool> _SendToAM;
		
		private System.Nullable<byte> _Rest_Day;
		
		private System.Nullable<int> _Root_OU;
		
		private System.Nullable<int> _retain_driver_key_Timeout;
		
		private bool _IfAmLockPolicy;
		
		private bool _IfAMLockPreference;
		
		private System.Nullable<int> _StatusType;
		
		private bool _IsBlocked;
		
		private System.Nullable<bool> _IsTopLevel;
		
		private string _CompanyName;
		
		private string _Greeting;
		
		private string _OUPath;
		
		/// <summary>
		/// The three EntitySet fields hold the one-to-many sides of the associations, and each is
		/// built in the constructor with its own attach and detach callbacks.
		/// </summary>
		private EntitySet<User> _Users;
		
		private EntitySet<Organizational_Unit> _Organizational_Units;
		
		private EntitySet<Vehicle> _Vehicles;
		
		/// <summary>
		/// Holds the parent unit for the Parent_Id foreign key, and its HasLoadedOrAssignedValue
		/// flag controls whether Parent_Id may still be set directly.
		/// </summary>
		private EntityRef<Organizational_Unit> _Organizational_Unit1;

		public Organizational_Unit()
		{
			// When an item is added to or removed from one of these sets, the set calls the
			// matching attach_ or detach_ method below with that item, which is how the item's
			// back reference is kept in step.
			this._Users = new EntitySet<User>(new Action<User>(this.attach_Users), new Action<User>(this.detach_Users));
			this._Organizational_Units = new EntitySet<Organizational_Unit>(new Action<Organizational_Unit>(this.attach_Organizational_Units), new Action<Organizational_Unit>(this.detach_Organizational_Units));
			this._Vehicles = new EntitySet<Vehicle>(new Action<Vehicle>(this.attach_Vehicles), new Action<Vehicle>(this.detach_Vehicles));
			// An empty EntityRef has no loaded or assigned value, so a new unit starts with
			// Parent_Id freely writable and the parent setter's first call always runs.
			this._Organizational_Unit1 = default(EntityRef<Organizational_Unit>);
		}
		
		/// <summary>
		/// Filled by the database identity on insert and synced back because of AutoSync.OnInsert,
		/// so a unit not yet inserted reads 0 here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				// Every setter in this class uses the same guard: writing the value already held
				// raises no events, so the unit is not reported as changed.
				if ((this._Id != value))
				{
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Parent_Id", DbType="Int")]
		public System.Nullable<int> Parent_Id
		{
			get
			{
				return this._Parent_Id;
			}
			set
			{
				// Nullable comparison is lifted, so null to null counts as equal and raises
				// nothing, while null to 5 or 5 to null counts as a change.
				if ((this._Parent_Id != value))
				{
					// Once a parent object is loaded or assigned, changing only the key would
					// leave it disagreeing with Organizational_Unit1, so the setter throws
					// ForeignKeyReferenceAlreadyHasValueException; change the parent through
					// Organizational_Unit1 instead, which rewrites _Parent_Id itself.
					if (this._Organizational_Unit1.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Parent_Id = value;
					this.SendPropertyChanged("Parent_Id");
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false marks the column as required, and the setter does not check length, so
		/// the 50-character limit exists only in the column type.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				// Strings compare by content, so assigning an equal string raises no events, but
				// null and an empty string count as different values.
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Create_Date", DbType="SmallDateTime")]
		public System.Nullable<System.DateTime> Create_Date
		{
			get
			{
				return this._Create_Date;
			}
			set
			{
				if ((this._Create_Date != value))
				{
					this.SendPropertyChanging();
					this._Create_Date = value;
					this.SendPropertyChanged("Create_Date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Target_Safety_Level", DbType="Int NOT NULL")]
		public int Target_Safety_Level
		{
			get
			{
				return this._Target_Safety_Level;
			}
			set
			{
				if ((this._Target_Safety_Level != value))
				{
					this.SendPropertyChanging();
					this._Target_Safety_Level = value;
					this.SendPropertyChanged("Target_Safety_Level");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_In_Vehicle_Display", DbType="Bit")]
		public System.Nullable<bool> In_Vehicle_Display
		{
			get
			{
				return this._In_Vehicle_Display;
			}
			set
			{
				if ((this._In_Vehicle_Display != value))
				{
					this.SendPropertyChanging();
					this._In_Vehicle_Display = value;
					this.SendPropertyChanged("In_Vehicle_Display");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Speed_Limit", DbType="Int NOT NULL")]
		public int Speed_Limit
		{
			get
			{
				return this._Speed_Limit;
			}
			set
			{
				if ((this._Speed_Limit != value))
				{
					this.SendPropertyChanging();
					this._Speed_Limit = value;
					this.SendPropertyChanged("Speed_Limit");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Speed_Limit_Audio_Alert", DbType="Int")]
		public System.Nullable<int> Speed_Limit_Audio_Alert
		{
			get
			{
				return this._Speed_Limit_Audio_Alert;
			}
			set
			{
				if ((this._Speed_Limit_Audio_Alert != value))
				{
					this.SendPropertyChanging();
					this._Speed_Limit_Audio_Alert = value;
					this.SendPropertyChanged("Speed_Limit_Audio_Alert");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Speed_Limit_Early_Threshold", DbType="Int")]
		public System.Nullable<int> Speed_Limit_Early_Threshold
		{
			get
			{
				return this._Speed_Limit_Early_Threshold;
			}
			set
			{
				if ((this._Speed_Limit_Early_Threshold != value))
				{
					this.SendPropertyChanging();
					this._Speed_Limit_Early_Threshold = value;
					this.SendPropertyChanged("Speed_Limit_Early_Threshold");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Speed_Limit_Early_Audio_Alert", DbType="Int")]
		public System.Nullable<int> Speed_Limit_Early_Audio_Alert
		{
			get
			{
				return this._Speed_Limit_Early_Audio_Alert;
			}
			set
			{
				if ((this._Speed_Limit_Early_Audio_Alert != value))
				{
					this.SendPropertyChanging();
					this._Speed_Limit_Early_Audio_Alert = value;
					this.SendPropertyChanged("Speed_Limit_Early_Audio_Alert");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Speed_Limit_Early_Visual_Alert", DbType="Bit")]
		public System.Nullable<bool> Speed_Limit_Early_Visual_Alert
		{
			get
			{
				return this._Speed_Limit_Early_Visual_Alert;
			}
			set
			{
				if ((this._Speed_Limit_Early_Visual_Alert != value))
				{
					this.SendPropertyChanging();
					this._Speed_Limit_Early_Visual_Alert = value;
					this.SendPropertyChanged("Speed_Limit_Early_Visual_Alert");
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this column out of the optimistic concurrency check when an
		/// update is written back.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Logo", DbType="Image", UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary Logo
		{
			get
			{
				return this._Logo;
			}
			set
			{
				if ((this._Logo != value))
				{
					this.SendPropertyChanging();
					this._Logo = value;
					this.SendPropertyChanged("Logo");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Auto_Associate_Uindentified_Trips", DbType="Int")]
		public System.Nullable<int> Auto_Associate_Uindentified_Trips
		{
			get
			{
				return this._Auto_Associate_Uindentified_Trips;
			}
			set
			{
				if ((this._Auto_Associate_Uindentified_Trips != value))
				{
					this.SendPropertyChanging();
					this._Auto_Associate_Uindentified_Trips = value;
					this.SendPropertyChanged("Auto_Associate_Uindentified_Trips");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Reset_Timer_Interval", DbType="Int")]
		public System.Nullable<int> Reset_Timer_Interval
		{
			get
			{
				return this._Reset_Timer_Interval;
			}
			set
			{
				if ((this._Reset_Timer_Interval != value))
				{
					this.SendPropertyChanging();
					this._Reset_Timer_Interval = value;
					this.SendPropertyChanged("Reset_Timer_Interval");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Unidentified_Trip_Alert", DbType = "Bit")]
		public System.Nullable<bool> Unidentified_Trip_Alert
		{
			get
			{
				return this._Unidentified_Trip_Alert;
			}
			set
			{
				if ((this._Unidentified_Trip_Alert != value))
				{
					this.SendPropertyChanging();
					this._Unidentified_Trip_Alert = value;
					this.SendPropertyChanged("Unidentified_Trip_Alert");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Active", DbType="Bit")]
		public System.Nullable<bool> Active
		{
			get
			{
				return this._Active;
			}
			set
			{
				if ((this._Active != value))
				{
					this.SendPropertyChanging();
					this._Active = value;
					this.SendPropertyChanged("Active");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Region_id", DbType="Int")]
		public System.Nullable<int> Region_id
		{
			get
			{
				return this._Region_id;
			}
			set
			{
				if ((this._Region_id != value))
				{
					this.SendPropertyChanging();
					this._Region_id = value;
					this.SendPropertyChanged("Region_id");
				}
			}
		}
		
		/// <summary>
		/// A byte, so values range from 0 to 255 to match the TinyInt column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Measurement_Units", DbType="TinyInt NOT NULL")]
		public byte Measurement_Units
		{
			get
			{
				return this._Measurement_Units;
			}
			set
			{
				if ((this._Measurement_Units != value))
				{
					this.SendPropertyChanging();
					this._Measurement_Units = value;
					this.SendPropertyChanged("Measurement_Units");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Is_Vehicle_Label_Required", DbType="Bit")]
		public System.Nullable<bool> Is_Vehicle_Label_Required
		{
			get
			{
				return this._Is_Vehicle_Label_Required;
			}
			set
			{
				if ((this._Is_Vehicle_Label_Required != value))
				{
					this.SendPropertyChanging();
					this._Is_Vehicle_Label_Required = value;
					this.SendPropertyChanged("Is_Vehicle_Label_Required");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Is_Registration_Plate_Required", DbType="Bit")]
		public System.Nullable<bool> Is_Registration_Plate_Required
		{
			get
			{
				return this._Is_Registration_Plate_Required;
			}
			set
			{
				if ((this._Is_Registration_Plate_Required != value))
				{
					this.SendPropertyChanging();
					this._Is_Registration_Plate_Required = value;
					this.SendPropertyChanged("Is_Registration_Plate_Required");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Is_VIN_Required", DbType="Bit")]
		public System.Nullable<bool> Is_VIN_Required
		{
			get
			{
				return this._Is_VIN_Required;
			}
			set
			{
				if ((this._Is_VIN_Required != value))
				{
					this.SendPropertyChanging();
					this._Is_VIN_Required = value;
					this.SendPropertyChanged("Is_VIN_Required");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EnableOverridePolicy", DbType="Bit NOT NULL")]
		public bool EnableOverridePolicy
		{
			get
			{
				return this._EnableOverridePolicy;
			}
			set
			{
				if ((this._EnableOverridePolicy != value))
				{
					this.SendPropertyChanging();
					this._EnableOverridePolicy = value;
					this.SendPropertyChanged("EnableOverridePolicy");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EnableOverridePreference", DbType="Bit NOT NULL")]
		public bool EnableOverridePreference
		{
			get
			{
				return this._EnableOverridePreference;
			}
			set
			{
				if ((this._EnableOverridePreference != value))
				{
					this.SendPropertyChanging();
					this._EnableOverridePreference = value;
					this.SendPropertyChanged("EnableOverridePreference");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EmailRouting", DbType="Bit")]
		public System.Nullable<bool> EmailRouting
		{
			get
			{
				return this._EmailRouting;
			}
			set
			{
				if ((this._EmailRouting != value))
				{
					this.SendPropertyChanging();
					this._EmailRouting = value;
					this.SendPropertyChanged("EmailRouting");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Define_Recipient", DbType="Int")]
		public System.Nullable<int> Define_Recipient
		{
			get
			{
				return this._Define_Recipient;
			}
			set
			{
				if ((this._Define_Recipient != value))
				{
					this.SendPropertyChanging();
					this._Define_Recipient = value;
					this.SendPropertyChanged("Define_Recipient");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Other", DbType="NVarChar(50)")]
		public string Other
		{
			get
			{
				return this._Other;
			}
			set
			{
				if ((this._Other != value))
				{
					this.SendPropertyChanging();
					this._Other = value;
					this.SendPropertyChanged("Other");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendToAM", DbType="Bit")]
		public System.Nullable<bool> SendToAM
		{
			get
			{
				return this._SendToAM;
			}
			set
			{
				if ((this._SendToAM != value))
				{
					this.SendPropertyChanging();
					this._SendToAM = value;
					this.SendPropertyChanged("SendToAM");
				}
			}
		}
		
		/// <summary>
		/// Nullable byte, so the range is 0 to 255 or null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Rest_Day", DbType="TinyInt")]
		public System.Nullable<byte> Rest_Day
		{
			get
			{
				return this._Rest_Day;
			}
			set
			{
				if ((this._Rest_Day != value))
				{
					this.SendPropertyChanging();
					this._Rest_Day = value;
					this.SendPropertyChanged("Rest_Day");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Root_OU", DbType="Int")]
		public System.Nullable<int> Root_OU
		{
			get
			{
				return this._Root_OU;
			}
			set
			{
				if ((this._Root_OU != value))
				{
					this.SendPropertyChanging();
					this._Root_OU = value;
					this.SendPropertyChanged("Root_OU");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_retain_driver_key_Timeout", DbType="Int")]
		public System.Nullable<int> retain_driver_key_Timeout
		{
			get
			{
				return this._retain_driver_key_Timeout;
			}
			set
			{
				if ((this._retain_driver_key_Timeout != value))
				{
					this.SendPropertyChanging();
					this._retain_driver_key_Timeout = value;
					this.SendPropertyChanged("retain_driver_key_Timeout");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IfAmLockPolicy", DbType="Bit NOT NULL")]
		public bool IfAmLockPolicy
		{
			get
			{
				return this._IfAmLockPolicy;
			}
			set
			{
				if ((this._IfAmLockPolicy != value))
				{
					this.SendPropertyChanging();
					this._IfAmLockPolicy = value;
					this.SendPropertyChanged("IfAmLockPolicy");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IfAMLockPreference", DbType="Bit NOT NULL")]
		public bool IfAMLockPreference
		{
			get
			{
				return this._IfAMLockPreference;
			}
			set
			{
				if ((this._IfAMLockPreference != value))
				{
					this.SendPropertyChanging();
					this._IfAMLockPreference = value;
					this.SendPropertyChanged("IfAMLockPreference");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StatusType", DbType="Int")]
		public System.Nullable<int> StatusType
		{
			get
			{
				return this._StatusType;
			}
			set
			{
				if ((this._StatusType != value))
				{
					this.SendPropertyChanging();
					this._StatusType = value;
					this.SendPropertyChanged("StatusType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsBlocked", DbType="Bit NOT NULL")]
		public bool IsBlocked
		{
			get
			{
				return this._IsBlocked;
			}
			set
			{
				if ((this._IsBlocked != value))
				{
					this.SendPropertyChanging();
					this._IsBlocked = value;
					this.SendPropertyChanged("IsBlocked");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsTopLevel", DbType="Bit")]
		public System.Nullable<bool> IsTopLevel
		{
			get
			{
				return this._IsTopLevel;
			}
			set
			{
				if ((this._IsTopLevel != value))
				{
					this.SendPropertyChanging();
					this._IsTopLevel = value;
					this.SendPropertyChanged("IsTopLevel");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CompanyName", DbType="VarChar(50)")]
		public string CompanyName
		{
			get
			{
				return this._CompanyName;
			}
			set
			{
				if ((this._CompanyName != value))
				{
					this.SendPropertyChanging();
					this._CompanyName = value;
					this.SendPropertyChanged("CompanyName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Greeting", DbType="VarChar(50)")]
		public string Greeting
		{
			get
			{
				return this._Greeting;
			}
			set
			{
				if ((this._Greeting != value))
				{
					this.SendPropertyChanging();
					this._Greeting = value;
					this.SendPropertyChanged("Greeting");
				}
			}
		}
		
		/// <summary>
		/// VarChar(1000) is the only length limit on this value, and the setter does not check it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OUPath", DbType="VarChar(1000)")]
		public string OUPath
		{
			get
			{
				return this._OUPath;
			}
			set
			{
				if ((this._OUPath != value))
				{
					this.SendPropertyChanging();
					this._OUPath = value;
					this.SendPropertyChanged("OUPath");
				}
			}
		}
		
		/// <summary>
		/// Users whose OU_Id equals this unit's Id. The setter calls Assign to replace the set's
		/// contents, so the field keeps the same EntitySet and the callbacks from the constructor
		/// stay in effect.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Organizational_Unit_User", Storage="_Users", ThisKey="Id", OtherKey="OU_Id")]
		public EntitySet<User> Users
		{
			get
			{
				return this._Users;
			}
			set
			{
				this._Users.Assign(value);
			}
		}
		
		/// <summary>
		/// The children of this unit are the units whose Parent_Id equals this Id. The association
		/// name is the same as on Organizational_Unit1 because both properties are ends of the same
		/// self-join.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Organizational_Unit_Organizational_Unit", Storage="_Organizational_Units", ThisKey="Id", OtherKey="Parent_Id")]
		public EntitySet<Organizational_Unit> Organizational_Units
		{
			get
			{
				return this._Organizational_Units;
			}
			set
			{
				this._Organizational_Units.Assign(value);
			}
		}
		
		/// <summary>
		/// Vehicles whose OU_Id equals this unit's Id, replaced in place through Assign like Users.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Organizational_Unit_Vehicle", Storage="_Vehicles", ThisKey="Id", OtherKey="OU_Id")]
		public EntitySet<Vehicle> Vehicles
		{
			get
			{
				return this._Vehicles;
			}
			set
			{
				this._Vehicles.Assign(value);
			}
		}
		
		/// <summary>
		/// The parent unit, found through Parent_Id. IsForeignKey marks this end as the one that
		/// owns the key value.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Organizational_Unit_Organizational_Unit", Storage="_Organizational_Unit1", ThisKey="Parent_Id", OtherKey="Id", IsForeignKey=true)]
		public Organizational_Unit Organizational_Unit1
		{
			get
			{
				return this._Organizational_Unit1.Entity;
			}
			set
			{
				Organizational_Unit previousValue = this._Organizational_Unit1.Entity;
				// Also runs when nothing has been loaded or assigned yet, even if value equals the
				// current entity, so assigning null on a new unit still marks the reference as
				// assigned and writes a null Parent_Id.
				if (((previousValue != value) 
							|| (this._Organizational_Unit1.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before calling Remove because Remove on the old
						// parent's set calls detach_Organizational_Units, which sets this property
						// back to null. By then previousValue is null and the flag is set, so the
						// condition above is false and the nested call does nothing instead of
						// trying to remove this unit twice.
						this._Organizational_Unit1.Entity = null;
						previousValue.Organizational_Units.Remove(this);
					}
					// Storing the new parent before calling Add matters the same way. Add calls
					// attach_Organizational_Units, which assigns this property again, finds the
					// same entity already stored with the flag set, and returns without repeating
					// the work.
					this._Organizational_Unit1.Entity = value;
					if ((value != null))
					{
						value.Organizational_Units.Add(this);
						// Writes the field rather than the Parent_Id property, because that setter
						// would throw now that the reference has a value. No separate Parent_Id
						// change event is raised. If the parent has not been inserted yet, its Id
						// is still 0, so 0 is what gets copied.
						this._Parent_Id = value.Id;
					}
					else
					{
						// Without a parent the key becomes null, which matches a null Parent_Id
						// column.
						this._Parent_Id = default(Nullable<int>);
					}
					// Only the Organizational_Unit1 name is reported, even though _Parent_Id may
					// also have changed in this call.
					this.SendPropertyChanged("Organizational_Unit1");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Checks for null first so that a unit with no subscribers can still be changed without a
		/// null-reference error. Because the method is virtual, a subclass can change or suppress
		/// the notification.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike SendPropertyChanging, this creates new event arguments on each call so that they
		/// carry the name of the property that changed.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

        /// <summary>
        /// Called by _Users when a user is added. It raises PropertyChanging on this unit and then
        /// points the user's Organizational_Unit back at this unit, so both ends refer to each
        /// other.
        /// </summary>
        private void attach_Users(User entity)
        {
            this.SendPropertyChanging();
            entity.Organizational_Unit = this;
        }

        /// <summary>
        /// Called by _Users when a user is removed. It clears the user's Organizational_Unit so the
        /// user no longer points at this unit.
        /// </summary>
        private void detach_Users(User entity)
        {
            this.SendPropertyChanging();
            entity.Organizational_Unit = null;
        }

        /// <summary>
        /// Called by _Organizational_Units when a child is added. The child's parent setter, shown
        /// above, then stores this unit and sets the child's _Parent_Id to this Id. For example,
        /// adding a unit to the set of the unit with Id 7 leaves the child's Parent_Id equal to 7.
        /// </summary>
        private void attach_Organizational_Units(Organizational_Unit entity)
        {
            this.SendPropertyChanging();
            entity.Organizational_Unit1 = this;
        }

        /// <summary>
        /// Called when a child is removed. Setting the child's parent to null sets the child's
        /// _Parent_Id to null through the else branch of that setter.
        /// </summary>
        private void detach_Organizational_Units(Organizational_Unit entity)
        {
            this.SendPropertyChanging();
            entity.Organizational_Unit1 = null;
        }

        /// <summary>
        /// Called by _Vehicles when a vehicle is added, and points the vehicle's
        /// Organizational_Unit at this unit, just as attach_Users does for users.
        /// </summary>
        private void attach_Vehicles(Vehicle entity)
        {
            this.SendPropertyChanging();
            entity.Organizational_Unit = this;
        }

        /// <summary>
        /// Called by _Vehicles when a vehicle is removed, and clears the vehicle's
        /// Organizational_Unit.
        /// </summary>
        private void detach_Vehicles(Vehicle entity)
        {
            this.SendPropertyChanging();
            entity.Organizational_Unit = null;
        }
    }
}
#pragma warning restore 1591
