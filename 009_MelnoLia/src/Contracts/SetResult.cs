using System.Runtime.Serialization;
using System;

namespace MelnoLia.Contracts
{
	/// <summary>
	/// Result of a set request on one unit; a task id is present only when a task was created.
	/// </summary>
	[DataContract]
    public class SetResult
    {
		/// <summary>Originating Unit ID</summary>
		[DataMember]
		public int UnitID { get; set; }

		/// <summary>Unit does not exist</summary>
		[DataMember]
        public bool UnitDoesNotExist { get; set; }

		/// <summary>Unit exists but does not have software version (no background image)</summary>
		[DataMember]
		public bool UnitDoesNotHaveCachedSoftwareVersion { get; set; }

		[DataMember]
		public Guid? SetTaskID { get; set; }

		/// <summary>
		/// This is a core interface specific class and does not include serialization 
		/// specific order.
		/// </summary>
		public override bool Equals(object obj)
		{
			// Equality holds against any SetResult and compares UnitID, UnitDoesNotExist and
			// UnitDoesNotHaveCachedSoftwareVersion.
			SetResult objAsSetUnitParameterValueResult = obj as SetResult;
			if (objAsSetUnitParameterValueResult == null)
				return false;

			return (this.UnitID == objAsSetUnitParameterValueResult.UnitID)
				&& (this.UnitDoesNotExist == objAsSetUnitParameterValueResult.UnitDoesNotExist)
				&& (this.UnitDoesNotHaveCachedSoftwareVersion == objAsSetUnitParameterValueResult.UnitDoesNotHaveCachedSoftwareVersion);
		}

		public override int GetHashCode()
        {
			return UnitID.GetHashCode() ^ UnitDoesNotExist.GetHashCode() ^ UnitDoesNotHaveCachedSoftwareVersion.GetHashCode();
        }
    }
}
