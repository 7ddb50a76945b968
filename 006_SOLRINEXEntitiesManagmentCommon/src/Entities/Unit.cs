/*
 * Maps one row of the dbo.Units table to an object that LINQ to SQL can query and track. Every
 * property setter follows the same steps: it compares the new value with the backing field and,
 * only when they differ, raises PropertyChanging, stores the value, then raises PropertyChanged
 * with the property's name. A DataContext tracking the entity relies on the changing notice
 * arriving before the field is overwritten, so the order inside the setters must be kept.
 */
namespace SOLRINEX.EntitiesManagment.Common.Entities {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Units")]
	public class Unit : INotifyPropertyChanging, INotifyPropertyChanged {
		
		/// <summary>
		/// One shared instance with an empty property name is reused for every change notice, so
		/// PropertyChanging handlers cannot tell from it which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _U_Id;
		
		private short _U_Version;
		
		private bool _U_Active;
		
		private bool _U_IsBlocked;
		
		private System.Nullable<bool> _Prm_Dsp_Trp;
		
		private System.Nullable<bool> _Prm_Dsp_Vcl;
		
		private System.Nullable<bool> _Prm_Dsp_Event;

		public Unit() {
		}
		
		/// <summary>
		/// Primary key; string inequality compares the text, so assigning an equal string raises no
		/// events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_U_Id", DbType="VarChar(10) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string U_Id {
			get {
				return this._U_Id;
			}
			set {
				if ((this._U_Id != value)) {
					this.SendPropertyChanging();
					this._U_Id = value;
					this.SendPropertyChanged("U_Id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_U_Version", DbType="SmallInt NOT NULL")]
		public short U_Version {
			get {
				return this._U_Version;
			}
			set {
				if ((this._U_Version != value)) {
					this.SendPropertyChanging();
					this._U_Version = value;
					this.SendPropertyChanged("U_Version");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_U_Active", DbType="Bit NOT NULL")]
		public bool U_Active {
			get {
				return this._U_Active;
			}
			set {
				if ((this._U_Active != value)) {
					this.SendPropertyChanging();
					this._U_Active = value;
					this.SendPropertyChanged("U_Active");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_U_IsBlocked", DbType="Bit NOT NULL")]
		public bool U_IsBlocked {
			get {
				return this._U_IsBlocked;
			}
			set {
				if ((this._U_IsBlocked != value)) {
					this.SendPropertyChanging();
					this._U_IsBlocked = value;
					this.SendPropertyChanged("U_IsBlocked");
				}
			}
		}
		
		/// <summary>
		/// Nullable comparison treats null as a value of its own: going from null to false counts
		/// as a change and raises both events, while null to null does not; the two properties
		/// below behave the same way.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Prm_Dsp_Trp", DbType="Bit")]
		public System.Nullable<bool> Prm_Dsp_Trp {
			get {
				return this._Prm_Dsp_Trp;
			}
			set {
				if ((this._Prm_Dsp_Trp != value)) {
					this.SendPropertyChanging();
					this._Prm_Dsp_Trp = value;
					this.SendPropertyChanged("Prm_Dsp_Trp");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Prm_Dsp_Vcl", DbType="Bit")]
		public System.Nullable<bool> Prm_Dsp_Vcl {
			get {
				return this._Prm_Dsp_Vcl;
			}
			set {
				if ((this._Prm_Dsp_Vcl != value)) {
					this.SendPropertyChanging();
					this._Prm_Dsp_Vcl = value;
					this.SendPropertyChanged("Prm_Dsp_Vcl");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Prm_Dsp_Event", DbType="Bit")]
		public System.Nullable<bool> Prm_Dsp_Event {
			get {
				return this._Prm_Dsp_Event;
			}
			set {
				if ((this._Prm_Dsp_Event != value)) {
					this.SendPropertyChanging();
					this._Prm_Dsp_Event = value;
					this.SendPropertyChanged("Prm_Dsp_Event");
				}
			}
		}
		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Nothing is raised when no handler is attached; the method is virtual, so a subclass can
		/// change how the notice is sent.
		/// </summary>
		protected virtual void SendPropertyChanging() {
			if ((this.PropertyChanging != null)) {
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// A new argument object is built on each call, carrying the name the setter passes in, so
		/// listeners that filter by name depend on that string matching the property.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName) {
			if ((this.PropertyChanged != null)) {
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
