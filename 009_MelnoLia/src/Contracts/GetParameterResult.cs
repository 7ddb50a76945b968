namespace MelnoLia.Contracts
{
    using System;

    /// <summary>
    /// Value-style result: two instances are equal when every property matches, and GetHashCode
    /// uses the same fields.
    /// </summary>
    public class GetParameterResult
	{
		/// <summary>
		/// Gets or sets the unit ID.
		/// </summary>
		/// <value>
		/// The unit ID.
		/// </value>
		public int UnitID { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the unit with the <see cref="UnitID"/> doesn't exist.
		/// </summary>
		/// <value>
		/// <c>true</c> if the unit doesn't exist; otherwise, <c>false</c>.
		/// </value>
		public bool UnitDoesNotExist { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the unit with the given <see cref="UnitID"/> has cached software version.
		/// </summary>
		public bool UnitDoesNotHaveCachedSoftwareVersion { get; set; }

		/// <summary>
		/// Gets or sets the name of the parameter.
		/// </summary>
		/// <value>
		/// The name of the parameter.
		/// </value>
		public string ParameterName { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the unit with the given <see cref="UnitID"/> doesn't support the <see cref="ParameterName"/>.
		/// This property overrides <see cref="ParameterValue"/>.
		/// </summary>
		/// <value>
		/// <c>true</c> if the unit with the given <see cref="UnitID"/> doesn't support the <see cref="ParameterName"/>; otherwise, <c>false</c>.
		/// </value>
		public bool ParameterNotSupported { get; set; }

		/// <summary>
		/// Gets or sets the value of the paramater.
		/// </summary>
		/// <value>
		/// The value of the paramater.
		/// </value>
		public string ParameterValue { get; set; }

        /// <summary>
        /// Returns the Task id used by the unit
        /// if an actual command for the unit was issued.
        /// </summary>
        public Guid? TaskID { get; set;}

		public override bool Equals(object obj)
		{
			// Same reference is equal. A null or non-GetParameterResult argument is not equal.
			if (ReferenceEquals(this, obj)) return true;

			var other = obj as GetParameterResult;
			if (other == null) return false;

			// String == compares by content and treats two nulls as equal. TaskID compares equal
			// when both are null or both hold the same Guid.
			return
				UnitID == other.UnitID &&
				UnitDoesNotExist == other.UnitDoesNotExist &&
				UnitDoesNotHaveCachedSoftwareVersion == other.UnitDoesNotHaveCachedSoftwareVersion &&
				ParameterName == other.ParameterName &&
				ParameterNotSupported == other.ParameterNotSupported &&
				ParameterValue == other.ParameterValue &&
                TaskID == other.TaskID;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// unchecked lets the multiply-by-397 steps wrap on overflow and not throw.
				int hashCode = UnitID;
				hashCode = (hashCode * 397) ^ UnitDoesNotExist.GetHashCode();
				hashCode = (hashCode * 397) ^ UnitDoesNotHaveCachedSoftwareVersion.GetHashCode();
				// Null strings hash to 0, so they agree with == treating two nulls as equal.
				hashCode = (hashCode * 397) ^ (ParameterName != null ? ParameterName.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ ParameterNotSupported.GetHashCode();
				hashCode = (hashCode * 397) ^ (ParameterValue != null ? ParameterValue.GetHashCode() : 0);
                // A null TaskID hashes to 0, the same as in the string fields.
                hashCode = (hashCode * 397) ^ (TaskID.HasValue ? TaskID.Value.GetHashCode() : 0);
				return hashCode;
			}
		}
	}
}
