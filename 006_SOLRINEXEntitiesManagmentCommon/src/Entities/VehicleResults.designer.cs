namespace SOLRINEX.EntitiesManagment.Common.Entities {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System;
	
	public class S_GetVehiclesWithDrivingDataIDListResult {
		
		private System.Nullable<int> _Result;
		
		public S_GetVehiclesWithDrivingDataIDListResult() {
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Result", DbType="Int")]
		public System.Nullable<int> Result {
			get {
				return this._Result;
			}
			set {
				if ((this._Result != value)) {
					this._Result = value;
				}
			}
		}
	}
	
	public class spEMCheckDefaultDriverResult {
		
		private System.Nullable<int> _Column1;
		
		public spEMCheckDefaultDriverResult() {
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Column1", DbType="Int")]
		public System.Nullable<int> Column1 {
			get {
				return this._Column1;
			}
			set {
				if ((this._Column1 != value)) {
					this._Column1 = value;
				}
			}
		}
	}
	
	public class spEMGetVehicleDefaultDriverResult {
		
		private int _Id;
		
		private System.Nullable<int> _Default_Driver_Id;
		
		public spEMGetVehicleDefaultDriverResult() {
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", DbType="Int NOT NULL")]
		public int Id {
			get {
				return this._Id;
			}
			set {
				if ((this._Id != value)) {
					this._Id = value;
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
					this._Default_Driver_Id = value;
				}
			}
		}
	}
}
