/*
 * Data contract for one profile, with its id, name, version and data as text; the constructor sets
 * all four, and each property stays publicly settable.
 */
using System.Runtime.Serialization;

namespace MelnoLia.Contracts
{
    [DataContract]
    public class ProfileCompositeType
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public string Data { get; set; }

        public ProfileCompositeType(int id, string name, string version, string data)
        {
            ID = id;
            Name = name;
            Version = version;
            Data = data;
        }
    }
}
