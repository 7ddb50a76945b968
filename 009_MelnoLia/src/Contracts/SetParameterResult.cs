namespace MelnoLia.Contracts
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    ///     The result returned from a call to SetParameter method.
    /// </summary>
    [DataContract]
    public class SetParameterResult : SetResult
    {
        /// <summary>
        ///     Gets or sets the name of the parameter.
        /// </summary>
        /// <value>
        ///     The name of the parameter.
        /// </value>
        [DataMember]
        public string ParameterName { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether the unit with the given
        ///     <see cref="UnitID" /> doesn't support the <see cref="ParameterName" />.
        ///     This property overrides <see cref="ParameterValue" />.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the unit with the given <see cref="UnitID" /> doesn't support the
        ///     <see cref="ParameterName" />; otherwise, <c>false</c>.
        /// </value>
        [DataMember]
        public bool ParameterNotSupported { get; set; }

        /// <summary>
        /// Declared as object, so the value that actually reaches serialization depends on the
        /// serializer's known types.
        /// </summary>
        [DataMember]
        public object ParameterValue { get; set; }

        /// <summary>
        ///     Returns the task id used by the unit to get its value
        /// </summary>
        [DataMember]
        public Guid? GetTaskID { get; set; }

        /// <summary>
        /// UnitID, UnitDoesNotExist and UnitDoesNotHaveCachedSoftwareVersion come from SetResult.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;

            var other = obj as SetParameterResult;
            if (other == null) return false;

            return
                UnitID == other.UnitID &&
                UnitDoesNotExist == other.UnitDoesNotExist &&
                UnitDoesNotHaveCachedSoftwareVersion == other.UnitDoesNotHaveCachedSoftwareVersion &&
                ParameterName == other.ParameterName &&
                ParameterNotSupported == other.ParameterNotSupported &&
                Equals(ParameterValue, other.ParameterValue) &&
                Equals(GetTaskID, other.GetTaskID);
        }

        public override int GetHashCode()
        {
            // Multiply-by-397 steps wrap on overflow. Null references hash to 0.
            unchecked
            {
                var hashCode = UnitID;
                hashCode = (hashCode * 397) ^ UnitDoesNotExist.GetHashCode();
                hashCode = (hashCode * 397) ^ UnitDoesNotHaveCachedSoftwareVersion.GetHashCode();
                hashCode = (hashCode * 397) ^ (ParameterName != null ? ParameterName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ ParameterNotSupported.GetHashCode();
                hashCode = (hashCode * 397) ^ (ParameterValue != null ? ParameterValue.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (GetTaskID.HasValue ? GetTaskID.Value.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
