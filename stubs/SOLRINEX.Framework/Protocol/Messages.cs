// Stand-in for the maker's SOLRINEX.Framework device protocol, which no registry serves: the uplink task
// messages, their codes, and the bulk message. Each message carries what its constructor gets and is
// serializable, so it travels through the uplink queue; the uplink services that read them are not rebuilt.
using System;
using System.Collections.Generic;
using SOLRINEX.Framework.Protocol.App.Interface.Messages.Unit.Tasks;
using SOLRINEX.Framework.Protocol.Base.Interface.Message;

namespace SOLRINEX.Framework.Protocol.Base.Interface.Message
{
    public interface IBaseMessage
    {
    }
}

namespace SOLRINEX.Framework.Protocol.App.Interface
{
    /// <summary>Task status codes as the uplink services store them.</summary>
    public enum eTaskStatus : short
    {
        New = 0
    }

    /// <summary>Device protocol commands; the number in a name is its code.</summary>
    public enum eDNMCommand : short
    {
        DL_CPM_Configuration_Write_Req_ITEM_LIST__4_ = 4,
        DL_CPM_Profile_Write_Req__73_ = 73,
        DM_CPM_Set_Param_Req__88_ = 88
    }
}

namespace SOLRINEX.Framework.Protocol.App.Interface.Messages.Unit.Tasks
{
    [Flags]
    public enum UnitCommand
    {
        None = 0,
        Reset = 1,
        ReloadUnitReports = 2,
        ClearEventLog = 4
    }

    /// <summary>Uplink task status; the codes of eTaskStatus and of the stored UplinkTasks.Status.</summary>
    public enum TaskStatus : short
    {
        NotHandled = 0,
        InProgress = 1,
        Completed = 2,
        Failed = 3,
        Cancelled = 4,
        UserCanceled = Cancelled
    }

    /// <summary>Uplink task type; the codes stored in UplinkTasks.TaskType (eDNMCommand codes for profiles and unit commands).</summary>
    public enum TaskType : short
    {
        ProfileUpload = 4,
        ReadParam = 10,
        WriteParam = 11,
        V5SoftwareUpgrade = 20,
        V6SoftwareUpgrade = 21,
        VspUpload = 73,
        UnitCommand = 88
    }
}

namespace SOLRINEX.Framework.Protocol.App.Messages.General
{
    [Serializable]
    public class AppBulkMessage : IBaseMessage
    {
        private readonly List<IBaseMessage> messages = new List<IBaseMessage>();

        public AppBulkMessage()
        {
        }

        public AppBulkMessage(IEnumerable<IBaseMessage> messages)
        {
            this.messages.AddRange(messages);
        }

        public void Add(IBaseMessage message)
        {
            messages.Add(message);
        }

        public int Count
        {
            get { return messages.Count; }
        }

        public IList<IBaseMessage> Messages
        {
            get { return messages; }
        }
    }
}

namespace SOLRINEX.Framework.Protocol.App.Messages.Unit.Tasks
{
    [Serializable]
    public abstract class BaseTaskMessage : IBaseMessage
    {
        protected BaseTaskMessage(int unitId, Guid taskId)
        {
            UnitId = unitId;
            TaskId = taskId;
        }

        public int UnitId { get; private set; }

        public Guid TaskId { get; private set; }
    }

    [Serializable]
    public class V5SoftwareUpgradeTaskMessage : BaseTaskMessage
    {
        public V5SoftwareUpgradeTaskMessage(int unitId, Guid taskId, int packageVersion, bool isHex, short packetsCompleted = 0)
            : base(unitId, taskId)
        {
            PackageVersion = packageVersion;
            IsHex = isHex;
            PacketsCompleted = packetsCompleted;
        }

        public int PackageVersion { get; private set; }
        public bool IsHex { get; private set; }
        public short PacketsCompleted { get; private set; }
    }

    [Serializable]
    public class V6SoftwareUpgradeTaskMessage : BaseTaskMessage
    {
        public V6SoftwareUpgradeTaskMessage(int unitId, Guid taskId, int packageVersion) : base(unitId, taskId)
        {
            PackageVersion = packageVersion;
        }

        public int PackageVersion { get; private set; }
    }

    [Serializable]
    public class ProfileUploadTaskMessage : BaseTaskMessage
    {
        public ProfileUploadTaskMessage(int unitId, Guid taskId, int profileVersion, bool isNew, short packetsCompleted)
            : base(unitId, taskId)
        {
            ProfileVersion = profileVersion;
            IsNew = isNew;
            PacketsCompleted = packetsCompleted;
        }

        public int ProfileVersion { get; private set; }
        public bool IsNew { get; private set; }
        public short PacketsCompleted { get; private set; }
    }

    [Serializable]
    public class VspUploadTaskMessage : BaseTaskMessage
    {
        public VspUploadTaskMessage(int unitId, Guid taskId, int profileVersion) : base(unitId, taskId)
        {
            ProfileVersion = profileVersion;
        }

        public int ProfileVersion { get; private set; }
    }

    [Serializable]
    public class ReadParamTaskMessage : BaseTaskMessage
    {
        public ReadParamTaskMessage(int unitId, Guid taskId, string parameterName) : base(unitId, taskId)
        {
            ParameterName = parameterName;
        }

        public string ParameterName { get; private set; }
    }

    [Serializable]
    public class WriteParamTaskMessage : BaseTaskMessage
    {
        public WriteParamTaskMessage(int unitId, Guid taskId, string parameterName, object value, bool reloadFromFlash)
            : base(unitId, taskId)
        {
            ParameterName = parameterName;
            Value = value;
            ReloadFromFlash = reloadFromFlash;
        }

        public string ParameterName { get; private set; }
        public object Value { get; private set; }
        public bool ReloadFromFlash { get; private set; }
    }

    [Serializable]
    public class CommandTaskMessage : BaseTaskMessage
    {
        public CommandTaskMessage(int unitId, Guid taskId, UnitCommand command) : base(unitId, taskId)
        {
            Command = command;
        }

        public UnitCommand Command { get; private set; }
    }

    /// <summary>Cancels a task; note the task id comes first.</summary>
    [Serializable]
    public class CancelTaskMessage : IBaseMessage
    {
        public CancelTaskMessage(Guid taskId, int unitId)
        {
            TaskId = taskId;
            UnitId = unitId;
        }

        public Guid TaskId { get; private set; }
        public int UnitId { get; private set; }
    }
}
