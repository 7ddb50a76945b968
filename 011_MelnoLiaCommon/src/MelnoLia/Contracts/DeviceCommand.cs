/*
 * Data contract pairing a unit command with the integer device id it targets.
 */
using System.Runtime.Serialization;
using SOLRINEX.Framework.Protocol.App.Interface.Messages.Unit.Tasks;

namespace MelnoLia.Contracts {
    [DataContract]
    public class DeviceCommand {
        [DataMember]
        public UnitCommand Command { get; set; }

        [DataMember]
        public int DeviceId { get; set; }
    }
}
