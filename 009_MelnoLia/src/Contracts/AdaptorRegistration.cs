/*
 * Carries the outcome of registering an adaptor for a unit as a data contract, with the unit id
 * and an error code both serialized as data members.
 */
using System.Runtime.Serialization;

namespace MelnoLia.Contracts
{
    [DataContract]
    public class AdaptorRegistration
    {
        public enum AdaptorError
        {
            /// <summary>
            /// Success is the first member, so a new instance reports Success until Error is set.
            /// </summary>
            Success,
            NoSuchAdaptor,
            NoSuchUnitID,
            UnitAdaptorConnectionExists,
            NoSuchUnitAdaptorConnection,
            NoAdaptorsForUnit
        }

        int unitId;
        [DataMember]
        public int UnitId
        {
            get { return unitId; }
            set { unitId = value; }
        }

        AdaptorError error;
        public AdaptorRegistration()
        {
        }

        [DataMember]
        public AdaptorError Error
        {
            get { return error; }
            set { error = value; }
        }
    }
}
