/*
 * Serializable data contract that carries a flag and a text value, which start as true and a
 * greeting string.
 */
using System.Runtime.Serialization;

namespace SOLRINEX.EntitiesManagment.Services
{
    [DataContract]
    public class CompositeType
    {
        bool boolValue = true;
        string stringValue = "Hello ";

        [DataMember]
        public bool BoolValue
        {
            get { return boolValue; }
            set { boolValue = value; }
        }

        [DataMember]
        public string StringValue
        {
            get { return stringValue; }
            set { stringValue = value; }
        }
    }
}
