/*
 * Maps one row of the spVehicles table to a vehicle object for LINQ to SQL. Each column has a
 * field and a property, and setters write only when the value differs and raise no change events,
 * so a context has to detect edits by comparing against its own snapshot. Id, Make, Model and Year
 * have no setters, and within the class only Clone and CopyFrom write their fields. Clone builds a
 * new instance holding every field of this one, while CopyFrom overwrites every field of this
 * instance from another.
 */
using System;
using System.Data.Linq.Mapping;

namespace SOLRINEX.EntitiesManagment.Common.Entities
{
    [Table(Name = "spVehicles")]
    public class spVehicle:ICloneable
    {
        /// <summary>
        /// Starts at 0, so a vehicle built in code has Id 0 until it is filled from the database or
        /// by CopyFrom.
        /// </summary>
        private int _Id = 0;
        private int _OU_Id;
        private string _Name;
        private double? _Safety_Rank;
        private string _Unit_Id;
        private Nullable<bool> _Active;
        private Nullable<int> _Default_Driver_Id;
        private Nullable<bool> _Monitor;
        private string _Registration_Plate;
        private string _Vin;
        private Nullable<bool> _Identification_key;
        private Nullable<int> _Installation_Milage;
        private Nullable<int> _Accumulating_Milage;
        private int _Vehicle_Type_Id;
        private Nullable<DateTime> _Start_Date;
        private Nullable<int> _Tree_Version;
        /// <summary>
        /// Make, Model and Year start null explicitly, matching their defaults; apart from loading
        /// through the Storage field, only Clone and CopyFrom can set them.
        /// </summary>
        private string _Make = null;
        private string _Model = null;
        private Nullable<int> _Year = null;
        private Nullable<DateTime> _AllocationDate;
        private Nullable<bool> _retain_driver_key_enable;
        private string _Last_Driver_Key;
        private Nullable<int> _Speed_Limit;
        private string _Tree_Description;
        private int _VehiclePereference;



        /// <summary>
        /// Returns a separate instance with all 25 fields copied; every field is a value type, a
        /// nullable or a string, so the copy shares nothing that either side can change through the
        /// other. Callers must cast the object result back to spVehicle.
        /// </summary>
        public object Clone()
        {
            spVehicle v = new spVehicle();
            // The backing field is written directly because Id has no setter; the same holds for
            // Make, Model and Year further down.
            v._Id = this.Id;
            // Going through the setters gives the same result as writing the fields, since a
            // setter skips only when the fresh instance's default already equals the source value.
            v.OU_Id =  this.OU_Id;
            v.Name=this.Name;
            v.Safety_Rank=this.Safety_Rank;
            v.Unit_Id=this.Unit_Id;
            v.Active = this.Active;
            v.Default_Driver_Id = this.Default_Driver_Id;
            v.Monitor = this.Monitor;
            v.Registration_Plate = this.Registration_Plate;
            v.Vin = this.Vin;
            v.Identification_key = this.Identification_key;
            v.Installation_Milage = this.Installation_Milage;
            v.Vehicle_Type_Id = this.Vehicle_Type_Id;
            v.Speed_Limit = this.Speed_Limit;
            v._Make = this.Make;
            v._Model = this.Model;
            v._Year = this.Year;
            v.AllocationDate = this.AllocationDate;
            v.Last_Driver_Key = this.Last_Driver_Key;
            v.retain_driver_key_enable = this.retain_driver_key_enable;
            v.Start_Date = this.Start_Date;
            v.Tree_Version = this.Tree_Version;
            v.Accumulating_Milage = this.Accumulating_Milage;
            v.Tree_Description = this.Tree_Description;
            v.VehiclePereference = this.VehiclePereference;
            


            return v;
        }

        /// <summary>
        /// Overwrites this instance in place, primary key included, with the values of vehicle; a
        /// null argument throws at the first line before any field changes. Changing Id on an
        /// instance a DataContext already tracks makes SubmitChanges reject it, because LINQ to SQL
        /// does not let identity members change.
        /// </summary>
        public void CopyFrom(spVehicle vehicle)
        {
            // Id has no setter, so the key goes straight into its field; Make, Model and Year
            // below are handled the same way.
            _Id = vehicle.Id;
            OU_Id =  vehicle.OU_Id; 
            Name=vehicle.Name;
            Safety_Rank=vehicle.Safety_Rank;
            Unit_Id=vehicle.Unit_Id;
            Active = vehicle.Active;
            Default_Driver_Id = vehicle.Default_Driver_Id;
            Monitor = vehicle.Monitor;
            Registration_Plate = vehicle.Registration_Plate;
            Vin = vehicle.Vin;
            Identification_key = vehicle.Identification_key;
            Installation_Milage = vehicle.Installation_Milage;
            Vehicle_Type_Id = vehicle.Vehicle_Type_Id;
            Speed_Limit = vehicle.Speed_Limit;
            _Make = vehicle.Make;
            _Model = vehicle.Model;
            _Year = vehicle.Year;
            AllocationDate = vehicle.AllocationDate;
            Last_Driver_Key = vehicle.Last_Driver_Key;
            retain_driver_key_enable = vehicle.retain_driver_key_enable;
            Start_Date = vehicle.Start_Date;
            Tree_Version = vehicle.Tree_Version;
            Accumulating_Milage = vehicle.Accumulating_Milage;
            Tree_Description = vehicle.Tree_Description;
            VehiclePereference = vehicle.VehiclePereference;
        }

        #region Constructors

        public spVehicle()
        {
        }

        #endregion

        

        #region Table Properties

        /// <summary>
        /// No setter exists, so code outside the class can change Id only through Clone or
        /// CopyFrom. Id is the primary key the context updates and deletes the row by.
        /// UpdateCheck.Never keeps the column out of the optimistic-concurrency WHERE clause on
        /// update.
        /// </summary>
        [Column(Storage = "_Id", DbType = "Int NOT NULL", IsPrimaryKey = true, UpdateCheck = UpdateCheck.Never)]
        public int Id
        {
            get
            {
                return this._Id;
            }
        }

        /// <summary>
        /// No UpdateCheck is given, so the default applies: with no version column, LINQ to SQL
        /// puts this column's original value in the update's WHERE clause, and a concurrent change
        /// to it makes the update report a conflict.
        /// </summary>
        [Column(Storage = "_OU_Id", DbType = "Int")]
        public int OU_Id
        {
            get
            {
                return this._OU_Id;
            }

            set
            {
                // The guard only spares a redundant write, since the setter has no other effect;
                // setting OU_Id from 7 to 7 leaves the field untouched.
                if ((this._OU_Id != value))
                {
                    this._OU_Id = value;
                }
            }
        }

        /// <summary>
        /// The column is VarChar(50) NOT NULL and CanBeNull is false, so Name must be non-null and
        /// no longer than 50 characters to be saved.
        /// </summary>
        [Column(Storage = "_Name", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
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
                    this._Name = value;
                }
            }
        }

        [Column(Storage = "_Safety_Rank", DbType = "Float")]
        public System.Nullable<double> Safety_Rank
        {
            get
            {
                return this._Safety_Rank;
            }

            set
            {
                // Lifted nullable comparison: null against null counts as equal and skips the
                // write, while 2.5 against null differs and assigns.
                if ((this._Safety_Rank != value))
                {
                    this._Safety_Rank = value;
                }
            }
        }

        /// <summary>
        /// At most 10 characters fit the VarChar(10) column.
        /// </summary>
        [Column(Storage = "_Unit_Id", DbType = "VarChar(10)")]
        public string Unit_Id
        {
            get
            {
                return this._Unit_Id;
            }

            set
            {
                if ((this._Unit_Id != value))
                {
                    this._Unit_Id = value;
                }
            }
        }

        /// <summary>
        /// A nullable bool over a Bit column, so null stands for a NULL in the row and stays
        /// distinct from false; Monitor, Identification_key and retain_driver_key_enable work the
        /// same way.
        /// </summary>
        [Column(Storage = "_Active", DbType = "Bit")]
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
                    this._Active = value;
                }
            }
        }

        [Column(Storage = "_Default_Driver_Id", DbType = "Int")]
        public System.Nullable<int> Default_Driver_Id
        {
            get
            {
                return this._Default_Driver_Id;
            }

            set
            {
                if ((this._Default_Driver_Id != value))
                {
                    this._Default_Driver_Id =value;
                }
            }
        }

        [Column(Storage = "_Monitor", DbType = "Bit")]
        public System.Nullable<bool> Monitor
        {
            get
            {
                return this._Monitor;
            }

            set
            {
                if ((this._Monitor != value))
                {
                    this._Monitor = value;
                }
            }
        }

        /// <summary>
        /// Registration_Plate here and Vin below both map to VarChar(55) NOT NULL columns with
        /// CanBeNull false, so each needs a non-null value of up to 55 characters.
        /// </summary>
        [Column(Storage = "_Registration_Plate", DbType = "VarChar(55) NOT NULL", CanBeNull = false)]
        public string Registration_Plate
        {
            get
            {
                return this._Registration_Plate;
            }

            set
            {
                if ((this._Registration_Plate != value))
                {
                    this._Registration_Plate = value;
                }
            }
        }

        [Column(Storage = "_Vin", DbType = "VarChar(55) NOT NULL", CanBeNull = false)]
        public string Vin
        {
            get
            {
                return this._Vin;
            }

            set
            {
                if ((this._Vin != value))
                {
                    this._Vin = value;
                }
            }
        }

        [Column(Storage = "_Identification_key", DbType = "Bit")]
        public System.Nullable<bool> Identification_key
        {
            get
            {
                return this._Identification_key;
            }

            set
            {
                if ((this._Identification_key != value))
                {
                    this._Identification_key = value;
                }
            }
        }

        [Column(Storage = "_Installation_Milage", DbType = "Int")]
        public System.Nullable<int> Installation_Milage
        {
            get
            {
                return this._Installation_Milage;
            }

            set
            {
                if ((this._Installation_Milage != value))
                {
                    this._Installation_Milage = value;
                }
            }
        }

        [Column(Storage = "_Accumulating_Milage", DbType = "Int")]
        public System.Nullable<int> Accumulating_Milage
        {
            get
            {
                return this._Accumulating_Milage;
            }

            set
            {
                if ((this._Accumulating_Milage != value))
                {
                    this._Accumulating_Milage = value;
                }
            }
        }

        [Column(Storage = "_Vehicle_Type_Id", DbType = "Int")]
        public int Vehicle_Type_Id
        {
            get
            {
                return this._Vehicle_Type_Id;
            }

            set
            {
                if ((this._Vehicle_Type_Id != value))
                {
                    this._Vehicle_Type_Id = value;
                }
            }
        }

        [Column(Storage = "_Start_Date", DbType = "DateTime")]
        public System.Nullable<DateTime> Start_Date
        {
            get
            {
                return this._Start_Date;
            }

            set
            {
                if ((this._Start_Date != value))
                {
                    this._Start_Date = value;
                }
            }
        }

        [Column(Storage = "_Tree_Version", DbType = "Int")]
        public System.Nullable<int> Tree_Version
        {
            get
            {
                return this._Tree_Version;
            }

            set
            {
                if ((this._Tree_Version != value))
                {
                    this._Tree_Version = value;
                }
            }
        }

        /// <summary>
        /// Read-only, and UpdateCheck.Never keeps Make out of the concurrency WHERE clause; Model
        /// and Year below are mapped the same way.
        /// </summary>
        [Column(Storage = "_Make", DbType = "VarChar(255)", UpdateCheck = UpdateCheck.Never)]
        public string Make
        {
            get
            {
                return this._Make;
            }
        }

        [Column(Storage = "_Model", DbType = "VarChar(255)", UpdateCheck = UpdateCheck.Never)]
        public string Model
        {
            get
            {
                return this._Model;
            }
        }

        [Column(Storage = "_Year", DbType = "Int", UpdateCheck = UpdateCheck.Never)]
        public Nullable<int> Year
        {
            get
            {
                return this._Year;
            }
        }

        [Column(Storage = "_AllocationDate", DbType = "DateTime")]
        public Nullable<DateTime> AllocationDate
        {
            get
            {
                return this._AllocationDate;
            }

            set
            {
                if ((this._AllocationDate != value))
                {

                    this._AllocationDate = value;
                }
            }
        }

        [Column(Storage = "_retain_driver_key_enable", DbType = "Bit")]
        public Nullable<bool> retain_driver_key_enable
        {
            get
            {
                return this._retain_driver_key_enable;
            }

            set
            {
                if ((this._retain_driver_key_enable != value))
                {
                    this._retain_driver_key_enable = value;
                }
            }
        }

        /// <summary>
        /// Up to 50 characters fit the VarChar(50) column, and null is allowed.
        /// </summary>
        [Column(Storage = "_Last_Driver_Key", DbType = "VarChar(50)")]
        public string Last_Driver_Key
        {
            get
            {
                return this._Last_Driver_Key;
            }

            set
            {
                if ((this._Last_Driver_Key != value))
                {
                    this._Last_Driver_Key = value;
                }
            }
        }

        [Column(Storage = "_Speed_Limit", DbType = "Int")]
        public Nullable<int> Speed_Limit
        {
            get
            {
                return this._Speed_Limit;
            }

            set
            {
                if ((this._Speed_Limit != value))
                {
                    this._Speed_Limit = value;
                }
            }
        }

        /// <summary>
        /// Up to 255 characters, like Make and Model, and null is allowed.
        /// </summary>
        [Column(Storage = "_Tree_Description", DbType = "VarChar(255)")]
        public string Tree_Description
        {
            get
            {
                return this._Tree_Description;
            }

            set
            {
                if ((this._Tree_Description != value))
                {
                    this._Tree_Description = value;
                }
            }
        }

        /// <summary>
        /// Both the column and the property are non-nullable, so a vehicle built in code saves 0
        /// here unless a value is set.
        /// </summary>
        [Column(Storage = "_VehiclePereference", DbType = "Int NOT NULL")]
        public int VehiclePereference
        {
            get
            {
                return this._VehiclePereference;
            }

            set
            {
                if ((this._VehiclePereference != value))
                {
                    this._VehiclePereference = value;
                }
            }
        }
       
        #endregion
    }
}
