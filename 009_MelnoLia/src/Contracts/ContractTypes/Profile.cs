/*
 * Holds one profile record as plain mutable fields behind get/set properties, with no validation
 * or serialization attributes.
 */
using System;

namespace MelnoLia.Contracts.ContractTypes
{
    public class Profile
    {
       
		#region members
		private int mID;
		private string mName;
        private string mVersion;
        private bool mActive;
        private string mData;
		#endregion members


		#region c'tor
		/// <summary>
		/// The parameterless constructor leaves Name, Version and Data null, ID zero and Active
		/// false. The four-argument one sets Data to "" rather than null.
		/// </summary>
		public Profile() { }
        public Profile(int id, string name, string version, bool active)
		{
			mID = id;
            mName = name;
            mVersion = version;
            mActive = active;
            mData = ""; 
        }

        #endregion c'tor


		#region properties
		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}
		public int ID
		{
			get { return mID; }
			set { mID = value; }
		}
       
        public string Version
        {
            get { return mVersion; }
            set { mVersion = value; }
        }

        public bool Active
        {
            get { return mActive; }
            set { mActive = value; }
        }

        public string Data
        {
            get { return mData; }
            set { mData = value; }
        }
		#endregion properties
	}
}
