using SOLRINEX.Framework.Protocol.Unit.Interface.Parameters;

namespace MelnoLia.Contracts
{
    /// <summary>
    /// This class is used for the Contract and BLL and DAL classes.
    /// </summary>
    public class ParameterIdentifier
    {
        /// <summary>
        /// Plain class with no data contract attributes, so it is not itself part of a WCF message.
        /// </summary>
        public string Name { get; set; }

        public bool IsWritable { get; set; }

        public ParameterType ParamType { get; set; }

        public ParameterSecurityLevel SecurityLevel { get; set; }
    }
}
