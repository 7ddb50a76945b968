/*
 * LINQ to SQL entity for rows of the dbo.vDevices view that is also a WCF data contract. Every
 * setter fires PropertyChanging before the write and PropertyChanged after it, and only when the
 * value differs, which lets a DataContext track edits. The Version column doubles as the foreign
 * key of the DeviceVersion association, and the two are kept in step. Serialization callbacks
 * raise a flag so that an association that was never loaded is emitted as absent rather than
 * fetched.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace MelnoLia.Common.Entities
{
	/// <summary>
	/// Every mapped column uses UpdateCheck.Never, so updates do not compare original column values
	/// to detect concurrent edits.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.vDevices")]
	[DataContractAttribute]
	public class Device : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// A new Device starts with a null ID and false flags; Version 0 matches what the
		/// DeviceVersion setter writes for null.
		/// </summary>
		private string _ID = null;
		
		private int _Version = 0;
		
		private bool _IsActive = false;
		
		private bool _IsBlocked = false;
		
		private string _IMEI = null;
		
		private System.Data.Linq.Binary _IMEIMD5 = null;
		
		private string _IMSI = null;
		
		private string _SerialNumber = null;
		
		private System.Nullable<System.DateTime> _EnrollmentTime = default(System.Nullable<System.DateTime>);

        private System.Nullable<System.DateTime> _RegistrationTime = default(System.Nullable<System.DateTime>);

        private System.Nullable<int> _SoftwareVersion = default(System.Nullable<int>);
        
		/// <summary>
		/// Holds the related DeviceVersion; it can be deferred, so HasLoadedOrAssignedValue tells
		/// whether it has been fetched or set.
		/// </summary>
		private EntityRef<DeviceVersion> _DeviceVersion;
		
		/// <summary>
		/// A fresh instance starts with an empty DeviceVersion reference and the field defaults
		/// above.
		/// </summary>
		public Device()
		{
			this.Initialize();
		}

        /// <summary>
        /// Primary key, serialized first; the Order values fix the element order in the data
        /// contract.
        /// </summary>
        [DataMemberAttribute(Order = 1)]
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="Varchar(10) NOT NULL", CanBeNull=false, IsPrimaryKey=true, UpdateCheck=UpdateCheck.Never)]
		public string ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}

        /// <summary>
        /// Stored as SmallInt, so values outside -32768 to 32767 will not fit the column even
        /// though the property is an int.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Version", DbType="SmallInt NOT NULL", UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 2)]
		public int Version
		{
			get
			{
				return this._Version;
			}
			set
			{
				if ((this._Version != value))
				{
					// Once the association has been loaded or assigned, changing the raw key would
					// leave the two out of step, so the code throws and the change has to go
					// through DeviceVersion.
					if (this._DeviceVersion.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Version = value;
					this.SendPropertyChanged("Version");
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsActive", DbType="Bit NOT NULL", UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 3)]
		public bool IsActive
		{
			get
			{
				return this._IsActive;
			}
			set
			{
				if ((this._IsActive != value))
				{
					this.SendPropertyChanging();
					this._IsActive = value;
					this.SendPropertyChanged("IsActive");
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsBlocked", DbType="Bit NOT NULL", UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 4)]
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IMEI", DbType="VarChar(17)", UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 5)]
		public string IMEI
		{
			get
			{
				return this._IMEI;
			}
			set
			{
				if ((this._IMEI != value))
				{
					this.SendPropertyChanging();
					this._IMEI = value;
					this.SendPropertyChanged("IMEI");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IMEIMD5", DbType="VarBinary(16)", UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 6)]
		public System.Data.Linq.Binary IMEIMD5
		{
			get
			{
				return this._IMEIMD5;
			}
			set
			{
				if ((this._IMEIMD5 != value))
				{
					this.SendPropertyChanging();
					this._IMEIMD5 = value;
					this.SendPropertyChanged("IMEIMD5");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IMSI", DbType="VarChar(20)", UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 7)]
		public string IMSI
		{
			get
			{
				return this._IMSI;
			}
			set
			{
				if ((this._IMSI != value))
				{
					this.SendPropertyChanging();
					this._IMSI = value;
					this.SendPropertyChanged("IMSI");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialNumber", DbType="VarChar(10)", UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 8)]
		public string SerialNumber
		{
			get
			{
				return this._SerialNumber;
			}
			set
			{
				if ((this._SerialNumber != value))
				{
					this.SendPropertyChanging();
					this._SerialNumber = value;
					this.SendPropertyChanged("SerialNumber");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EnrollmentTime", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 9)]
        public System.Nullable<System.DateTime> EnrollmentTime
		{
			get
			{
				return this._EnrollmentTime;
			}
			set
			{
				if ((this._EnrollmentTime != value))
				{
					this.SendPropertyChanging();
					this._EnrollmentTime = value;
					this.SendPropertyChanged("EnrollmentTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RegistrationTime", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 10)]
        public System.Nullable<System.DateTime> RegistrationTime
		{
			get
			{
				return this._RegistrationTime;
			}
			set
			{
				if ((this._RegistrationTime != value))
				{
					this.SendPropertyChanging();
					this._RegistrationTime = value;
					this.SendPropertyChanged("RegistrationTime");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SoftwareVersion", DbType="Int", UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 11)]
        public System.Nullable<int> SoftwareVersion
		{
			get
			{
				return this._SoftwareVersion;
			}
			set
			{
				if ((this._SoftwareVersion != value))
				{
					this.SendPropertyChanging();
					this._SoftwareVersion = value;
					this.SendPropertyChanged("SoftwareVersion");
				}
			}
		}

        /// <summary>
        /// ThisKey Version matches DeviceVersion.DeviceVersionID; EmitDefaultValue false drops the
        /// element from serialized output whenever the getter returns null.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="DeviceVersion_Device", Storage="_DeviceVersion", ThisKey="Version", OtherKey="DeviceVersionID", IsForeignKey=true)]
        [DataMemberAttribute(Order = 12, EmitDefaultValue = false)]
		public DeviceVersion DeviceVersion
		{
            get
            {
                // While serializing, an association that was never loaded or assigned returns
                // null, so serialization neither triggers a deferred load nor emits the related
                // object.
                if ((this.serializing && !this._DeviceVersion.HasLoadedOrAssignedValue))
                {
                    return null;
                }
                return this._DeviceVersion.Entity;
            }
            set
            {
                if ((this._DeviceVersion.Entity != value))
                {
                    this.SendPropertyChanging();
                    this._DeviceVersion.Entity = value;
                    // Setting the entity copies its DeviceVersionID into the key field directly,
                    // bypassing the Version setter and its check; null resets the key to 0.
                    this._Version = value == null ? default(int) : value.DeviceVersionID;
                    this.SendPropertyChanged("DeviceVersion");
                }
            }
		}

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanging with an empty property name for every property, so handlers
        /// learn that a change is coming but not which property.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Allocates a new args object naming the property that just changed.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Resets the association to an empty EntityRef with nothing loaded or assigned.
        /// </summary>
        private void Initialize()
        {
            this._DeviceVersion = default(EntityRef<DeviceVersion>);
        }

        /// <summary>
        /// True only between OnSerializing and OnSerialized; read by the DeviceVersion getter.
        /// </summary>
        private bool serializing;

        #region Serialization

        [System.Runtime.Serialization.OnDeserializing]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // The data contract serializer skips constructors, so the EntityRef is reset here
            // before members are filled in.
            this.Initialize();
        }

        [System.Runtime.Serialization.OnSerializing]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void OnSerializing(StreamingContext context)
        {
            this.serializing = true;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Runtime.Serialization.OnSerialized]
        public void OnSerialized(StreamingContext context)
        {
            // Cleared after serialization so later reads of DeviceVersion can load it again.
            this.serializing = false;
        }

        #endregion

        /// <summary>
        /// Static and shared, so raising PropertyChanging allocates nothing.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	}
}
