/*
 * Represents an organizational unit row with an Id key, a Name and an OUPath, for use by LINQ to
 * SQL. Each setter does nothing when the value is unchanged. Otherwise it raises PropertyChanging,
 * writes the field, then raises PropertyChanged with the property's name, which lets a DataContext
 * capture original values before the write.
 */
using System;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace SOLRINEX.EntitiesManagment.Common.Entities
{
    [Table(Name = "")]
    public class OrganizationalUnit : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private int _Id;

        private string _Name;

        private string _OUPath;

        #region Constructors

        public OrganizationalUnit()
        {

        }

        #endregion

        #region Table Properties

        [Column(Storage = "_Id", IsPrimaryKey = true)]
        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                // Equal values are skipped, so assigning a property its current value raises
                // neither event; strings are compared by content, not by reference.
                if ((this._Id != value))
                {
                    SendPropertyChanging();
                    this._Id = value;
                    SendPropertyChanged("Id");
                }

            }
        }


        [Column(Storage = "_Name", CanBeNull = false)]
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
                    SendPropertyChanging();
                    this._Name = value;
                    SendPropertyChanged("Name");
                }

            }
        }

        [Column(Storage = "_OUPath", CanBeNull = false)]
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
                    SendPropertyChanging();
                    this._OUPath = value;
                    SendPropertyChanged("OUPath");
                }

            }
        }
        #endregion

        #region INotifyPropertyChanging Members

        public event PropertyChangingEventHandler PropertyChanging;
        #endregion

        #region methods

        /// <summary>
        /// One args object is reused for every changing notification, so a PropertyChanging
        /// listener learns that this object is about to change but not which property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        protected virtual void SendPropertyChanging()
        {
            if ((PropertyChanging != null))
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Unlike the changing event, each call builds fresh args carrying the name passed by the
        /// setter, for example "OUPath" after an OUPath write.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((PropertyChanged != null))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
