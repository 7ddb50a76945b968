/*
 * Extends SetResult with the unit command that a set operation concerned. The command is stored as
 * a UnitCommand enum but serialized as its name, and equality is redefined over unit ID, the
 * does-not-exist flag and the command.
 */
using System.Runtime.Serialization;
using SOLRINEX.Framework.Protocol.App.Interface.Messages.Unit.Tasks;

namespace MelnoLia.Contracts
{
    [DataContract]
    public class SetCommandResult : SetResult
    {
        UnitCommand _commandName;

        [DataMember]
        public string CommandName
        {
            get { return _commandName.ToString(); }
            // Parsing ignores case. Enum.Parse throws for null or for a name that is not a
            // UnitCommand member, so a bad value fails when it is assigned or deserialized.
            set { _commandName = (UnitCommand)System.Enum.Parse(typeof(UnitCommand), value, true); }
        }

		/// <summary>
		/// This is a core interface specific class and does not include serialization 
		/// specific order.
		/// </summary>
		public override bool Equals(object obj)
		{
			SetCommandResult objAsSetUnitCommandResult = obj as SetCommandResult;
			if (objAsSetUnitCommandResult == null)
				return false;

			// UnitDoesNotHaveCachedSoftwareVersion and SetTaskID take no part, which matches the
			// hash below. The other object's command is compared after a round trip through its
			// string.
			return (this.UnitID == objAsSetUnitCommandResult.UnitID)
				&& (this.UnitDoesNotExist == objAsSetUnitCommandResult.UnitDoesNotExist)
				&& (this._commandName == (UnitCommand)System.Enum.Parse(typeof(UnitCommand), objAsSetUnitCommandResult.CommandName, true));
		}

		public override int GetHashCode()
        {
			return UnitID.GetHashCode() ^ UnitDoesNotExist.GetHashCode() ^ this._commandName.GetHashCode();
        }

	}
}
