namespace MelnoLia.Common.Entities
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Reflection;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	using System.Runtime.Serialization;
	
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="CoreDB")]
	public class PackagesDataContext : System.Data.Linq.DataContext
	{
		
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
		public PackagesDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public PackagesDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		public System.Data.Linq.Table<Package> Packages
		{
			get
			{
				return this.GetTable<Package>();
			}
		}
		
		public System.Data.Linq.Table<DeviceVersion> DeviceVersions
		{
			get
			{
				return this.GetTable<DeviceVersion>();
			}
		}
		
		public System.Data.Linq.Table<SupportedDeviceVersion> SupportedDeviceVersions
		{
			get
			{
				return this.GetTable<SupportedDeviceVersion>();
			}
		}
		
		public System.Data.Linq.Table<AvailabilityType> AvailabilityTypes
		{
			get
			{
				return this.GetTable<AvailabilityType>();
			}
		}
		
		public System.Data.Linq.Table<Device> Devices
		{
			get
			{
				return this.GetTable<Device>();
			}
		}
	}
	
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.DeviceVersions")]
	public partial class DeviceVersion : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _DeviceVersionID;
		
		private string _Name;
		
		private bool _Retired;
		
		private System.Nullable<int> _LatestGAPackageID;
		
		private EntitySet<SupportedDeviceVersion> _SupportedByPackages;
		
		private EntityRef<Package> _LatestGAPackage;
		
		public DeviceVersion()
		{
			this.Initialize();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DeviceVersionID", DbType="SmallInt NOT NULL", IsPrimaryKey=true)]
		[DataMember(Order = 1)]
		public int DeviceVersionID
		{
			get
			{
				return this._DeviceVersionID;
			}
			set
			{
				if ((this._DeviceVersionID != value))
				{
					this.SendPropertyChanging();
					this._DeviceVersionID = value;
					this.SendPropertyChanged("DeviceVersionID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		[DataMember(Order = 2)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Retired", DbType="Bit NOT NULL")]
		[DataMember(Order = 3)]
		public bool Retired
		{
			get
			{
				return this._Retired;
			}
			set
			{
				if ((this._Retired != value))
				{
					this.SendPropertyChanging();
					this._Retired = value;
					this.SendPropertyChanged("Retired");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LatestGAPackageID", DbType="Int")]
		[DataMember(Order = 4)]
		public System.Nullable<int> LatestGAPackageID
		{
			get
			{
				return this._LatestGAPackageID;
			}
			set
			{
				if ((this._LatestGAPackageID != value))
				{
					if (this._LatestGAPackage.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._LatestGAPackageID = value;
					this.SendPropertyChanged("LatestGAPackageID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="DeviceVersion_SupportedDeviceVersion", Storage="_SupportedByPackages", ThisKey="DeviceVersionID", OtherKey="DeviceVersionID")]
		internal EntitySet<SupportedDeviceVersion> SupportedByPackages
		{
			get
			{
				return this._SupportedByPackages;
			}
			set
			{
				this._SupportedByPackages.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Package_DeviceVersion", Storage="_LatestGAPackage", ThisKey="LatestGAPackageID", OtherKey="PackageID", IsForeignKey=true)]
		public Package LatestGAPackage
		{
			get
			{
				return this._LatestGAPackage.Entity;
			}
			set
			{
				if ((this._LatestGAPackage.Entity != value))
				{
					this.SendPropertyChanging();
					this._LatestGAPackage.Entity = value;
					this._LatestGAPackageID = value == null ? default(System.Nullable<int>) : value.PackageID;
					this.SendPropertyChanged("LatestGAPackage");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		private void attach_SupportedByPackages(SupportedDeviceVersion entity)
		{
			this.SendPropertyChanging();
			entity.DeviceVersion = this;
		}
		
		private void detach_SupportedByPackages(SupportedDeviceVersion entity)
		{
			this.SendPropertyChanging();
			entity.DeviceVersion = null;
		}
		
		private void Initialize()
		{
			this._SupportedByPackages = new EntitySet<SupportedDeviceVersion>(new Action<SupportedDeviceVersion>(this.attach_SupportedByPackages), new Action<SupportedDeviceVersion>(this.detach_SupportedByPackages));
			this._LatestGAPackage = default(EntityRef<Package>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializing]
		[global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
		{
			this.Initialize();
		}
	}
	
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.AvailabilityTypes")]
	public partial class AvailabilityType : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _AvailabilityTypeID;
		
		private string _Name;
		
		public AvailabilityType()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AvailabilityTypeID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		[DataMember(Order = 1)]
		public int AvailabilityTypeID
		{
			get
			{
				return this._AvailabilityTypeID;
			}
			set
			{
				if ((this._AvailabilityTypeID != value))
				{
					this.SendPropertyChanging();
					this._AvailabilityTypeID = value;
					this.SendPropertyChanged("AvailabilityTypeID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		[DataMember(Order = 2)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.DeviceParameters")]
	public partial class DeviceParameter : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _DeviceID;
		
		private string _ParameterName;
		
		private string _ParameterValue;
		
		private System.Nullable<System.DateTime> _ReceiveTime;
		
		public DeviceParameter()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DeviceID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int DeviceID
		{
			get
			{
				return this._DeviceID;
			}
			set
			{
				if ((this._DeviceID != value))
				{
					this.SendPropertyChanging();
					this._DeviceID = value;
					this.SendPropertyChanged("DeviceID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParameterName", DbType="VarChar(50) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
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
					this.SendPropertyChanging();
					this._ParameterName = value;
					this.SendPropertyChanged("ParameterName");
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
					this.SendPropertyChanging();
					this._ParameterValue = value;
					this.SendPropertyChanged("ParameterValue");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReceiveTime", DbType="DateTime")]
		public System.Nullable<System.DateTime> ReceiveTime
		{
			get
			{
				return this._ReceiveTime;
			}
			set
			{
				if ((this._ReceiveTime != value))
				{
					this.SendPropertyChanging();
					this._ReceiveTime = value;
					this.SendPropertyChanged("ReceiveTime");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
