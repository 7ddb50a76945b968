/*
 * Stores set-parameter tasks in the database, then sends one command message per token to the
 * units in a single bulk message.
 */
using System.Collections.Generic;
using System.Linq;
using SOLRINEX.Framework.Protocol.App.Messages.General;
using SOLRINEX.Framework.Protocol.App.Messages.Unit.Tasks;
using MelnoLia.Common;
using MelnoLia.Common.Contracts;
using MelnoLia.Dal;

namespace MelnoLia.BLL
{
    public class UnitCommands
    {
        public static void CreateSetParamTasks(IEnumerable<SetCommandTaskToken> tokens)
        {
            // The database write comes first, so if it throws, no command messages are
            // distributed.
            Commands.CreateSetParamTasksInDB(tokens);
            IEnumerable<CommandTaskMessage> msgs = tokens.Select(task => new CommandTaskMessage(task.UnitId, task.TaskId, task.Command));
            MessageDistributer.DistributeDataMessage(new AppBulkMessage(msgs));
        }
    }
}
