namespace SOLRINEX.EntitiesManagment.Common.Entities {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Users")]
	public class User : INotifyPropertyChanging, INotifyPropertyChanged {
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private System.Nullable<int> _OU_Id;
		
		private EntityRef<Organizational_Unit> _Organizational_Unit;
		
		public User() {
			this._Organizational_Unit = default(EntityRef<Organizational_Unit>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id {
			get {
				return this._Id;
			}
			set {
				if ((this._Id != value)) {
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OU_Id", DbType="Int")]
		public System.Nullable<int> OU_Id {
			get {
				return this._OU_Id;
			}
			set {
				if ((this._OU_Id != value)) {
					if (this._Organizational_Unit.HasLoadedOrAssignedValue) {
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._OU_Id = value;
					this.SendPropertyChanged("OU_Id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Organizational_Unit_User", Storage="_Organizational_Unit", ThisKey="OU_Id", OtherKey="Id", IsForeignKey=true)]
		public Organizational_Unit Organizational_Unit {
			get {
				return this._Organizational_Unit.Entity;
			}
			set {
				Organizational_Unit previousValue = this._Organizational_Unit.Entity;
				if (((previousValue != value) 
							|| (this._Organizational_Unit.HasLoadedOrAssignedValue == false))) {
					this.SendPropertyChanging();
					if ((previousValue != null)) {
						this._Organizational_Unit.Entity = null;
						previousValue.Users.Remove(this);
					}
					this._Organizational_Unit.Entity = value;
					if ((value != null)) {
						value.Users.Add(this);
						this._OU_Id = value.Id;
					}
					else {
						this._OU_Id = default(System.Nullable<int>);
					}
					this.SendPropertyChanged("Organizational_Unit");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging() {
			if ((this.PropertyChanging != null)) {
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName) {
			if ((this.PropertyChanged != null)) {
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Vehicles")]
	public class Vehicle : INotifyPropertyChanging, INotifyPropertyChanged {
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private System.Nullable<int> _OU_Id;
		
		private System.Nullable<int> _Default_Driver_Id;
		
		private EntityRef<Organizational_Unit> _Organizational_Unit;
		
		public Vehicle() {
			this._Organizational_Unit = default(EntityRef<Organizational_Unit>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id {
			get {
				return this._Id;
			}
			set {
				if ((this._Id != value)) {
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OU_Id", DbType="Int")]
		public System.Nullable<int> OU_Id {
			get {
				return this._OU_Id;
			}
			set {
				if ((this._OU_Id != value)) {
					if (this._Organizational_Unit.HasLoadedOrAssignedValue) {
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._OU_Id = value;
					this.SendPropertyChanged("OU_Id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Default_Driver_Id", DbType="Int")]
		public System.Nullable<int> Default_Driver_Id {
			get {
				return this._Default_Driver_Id;
			}
			set {
				if ((this._Default_Driver_Id != value)) {
					this.SendPropertyChanging();
					this._Default_Driver_Id = value;
					this.SendPropertyChanged("Default_Driver_Id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Organizational_Unit_Vehicle", Storage="_Organizational_Unit", ThisKey="OU_Id", OtherKey="Id", IsForeignKey=true)]
		public Organizational_Unit Organizational_Unit {
			get {
				return this._Organizational_Unit.Entity;
			}
			set {
				Organizational_Unit previousValue = this._Organizational_Unit.Entity;
				if (((previousValue != value) 
							|| (this._Organizational_Unit.HasLoadedOrAssignedValue == false))) {
					this.SendPropertyChanging();
					if ((previousValue != null)) {
						this._Organizational_Unit.Entity = null;
						previousValue.Vehicles.Remove(this);
					}
					this._Organizational_Unit.Entity = value;
					if ((value != null)) {
						value.Vehicles.Add(this);
						this._OU_Id = value.Id;
					}
					else {
						this._OU_Id = default(System.Nullable<int>);
					}
					this.SendPropertyChanged("Organizational_Unit");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging() {
			if ((this.PropertyChanging != null)) {
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName) {
			if ((this.PropertyChanged != null)) {
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Vehicle_types")]
	public class Vehicle_type : INotifyPropertyChanging, INotifyPropertyChanged {
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _Make;
		
		private string _Model;
		
		private System.Nullable<int> _Year;
		
		public Vehicle_type() {
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID {
			get {
				return this._ID;
			}
			set {
				if ((this._ID != value)) {
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Make", DbType="VarChar(255)")]
		public string Make {
			get {
				return this._Make;
			}
			set {
				if ((this._Make != value)) {
					this.SendPropertyChanging();
					this._Make = value;
					this.SendPropertyChanged("Make");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Model", DbType="VarChar(255)")]
		public string Model {
			get {
				return this._Model;
			}
			set {
				if ((this._Model != value)) {
					this.SendPropertyChanging();
					this._Model = value;
					this.SendPropertyChanged("Model");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Year", DbType="Int")]
		public System.Nullable<int> Year {
			get {
				return this._Year;
			}
			set {
				if ((this._Year != value)) {
					this.SendPropertyChanging();
					this._Year = value;
					this.SendPropertyChanged("Year");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging() {
			if ((this.PropertyChanging != null)) {
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName) {
			if ((this.PropertyChanged != null)) {
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
