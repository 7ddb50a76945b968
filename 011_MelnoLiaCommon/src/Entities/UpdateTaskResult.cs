/*
 * Receives the result of a task update through LINQ to SQL column mapping. Each property is bound
 * by its ColumnAttribute to a private nullable field, so any column may come back as null.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace MelnoLia.Common.Entities
{
    public class UpdateTaskResult
    {
        private System.Nullable<System.Guid> _TaskID;
       
        private System.Nullable<bool> _IsTaskExists;
        
        /// <summary>
        /// The nullable byte matches the TinyInt column, with a range of 0 to 255.
        /// </summary>
        private System.Nullable<byte> _OldTaskStatus;
       
        private System.Nullable<bool> _IsChange;

        /// <summary>
        /// LINQ to SQL needs this parameterless constructor to create an instance before filling
        /// it.
        /// </summary>
        public UpdateTaskResult()
        {
        }
        
        /// <summary>
        /// Storage names the backing field, so LINQ to SQL can write the field directly instead of
        /// calling the setter.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TaskID", DbType="UniqueIdentifier")]
        public System.Nullable<System.Guid> TaskID
        {
            get
            {
                return this._TaskID;
            }
            set
            {
                // Assignment is skipped when the value is unchanged; Nullable comparison treats
                // two nulls as equal.
                if ((this._TaskID != value))
                {
                    this._TaskID = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsTaskExists", DbType="Bit")]
        public System.Nullable<bool> IsTaskExists
        {
            get
            {
                return this._IsTaskExists;
            }
            set
            {
                if ((this._IsTaskExists != value))
                {
                    this._IsTaskExists = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OldTaskStatus", DbType="TinyInt")]
        public System.Nullable<byte> OldTaskStatus
        {
            get
            {
                return this._OldTaskStatus;
            }
            set
            {
                if ((this._OldTaskStatus != value))
                {
                    this._OldTaskStatus = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsChange", DbType="Bit")]
        public System.Nullable<bool> IsChange
        {
            get
            {
                return this._IsChange;
            }
            set
            {
                if ((this._IsChange != value))
                {
                    this._IsChange = value;
                }
            }
        }
    }

}
