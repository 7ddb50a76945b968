using System.Runtime.Serialization;
using SOLRINEX.Framework.Protocol.Unit.Interface.Parameters;

namespace MelnoLia.Contracts.ContractTypes
{
    /// <summary>
    /// One parameter of a firmware: its type and range (for a string, its length range), whether
    /// it is read-only, and its security level.
    /// </summary>
    [DataContract]
    public class ParameterList
    {
        public ParameterList(string name, ParameterType paramType, long minValue, long maxValue, bool readOnly, ParameterSecurityLevel securityLevel)
        {
            Name = name;
            ParamType = paramType;
            MinValue = minValue;
            MaxValue = maxValue;
            ReadOnly = readOnly;
            SecurityLevel = securityLevel;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public ParameterType ParamType { get; set; }

        [DataMember]
        public long MinValue { get; set; }

        [DataMember]
        public long MaxValue { get; set; }

        [DataMember]
        public bool ReadOnly { get; set; }

        [DataMember]
        public ParameterSecurityLevel SecurityLevel { get; set; }
    }
}
