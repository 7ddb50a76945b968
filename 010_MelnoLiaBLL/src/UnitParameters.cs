using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using SOLRINEX.Framework.Logging;
using SOLRINEX.Framework.Protocol.App.Messages.General;
using SOLRINEX.Framework.Protocol.App.Messages.Unit.Tasks;
using MelnoLia.Common;
using MelnoLia.Common.Contracts;
using MelnoLia.Common.Entities;
using MelnoLia.Dal;

namespace MelnoLia.BLL
{
    public class UnitParameters
    {
        public static DeviceParameter[] GetCachedParameterValues(int[] unitIDs, string[] parameterNames)
        {
            return Parameters.GetCachedParameterValues(unitIDs, parameterNames);

        }

        /// <summary>
        /// This function will put TaskRecords of type Get Parameter in the tasks table, and will send the request
        /// to the decoder (the ones that have a status of completed will be sent). 
        /// It will update the given list with the assigned TaskId for each parameter.
        /// </summary>
        /// <param name="deviceParameters"></param>
        public static GetParameterTaskToken[] CreateGetParamTasks(DeviceParameter[] deviceParameters)
        {
            // Tasks are stored first so each returned token carries its TaskID before the messages
            // are built from it.
            GetParameterTaskToken[] tokens = Parameters.CreateGetParamTasksInDB(deviceParameters);

            // All read requests go out as one bulk message; an empty token array yields an empty
            // bulk message.
            MessageDistributer.DistributeDataMessage(
                new AppBulkMessage(
                    tokens.Select(
                        t => new ReadParamTaskMessage(t.Parameter.DeviceID, t.TaskID, t.Parameter.ParameterName))));

            return tokens;
        }
        /// <summary>
        /// This function will put TaskRecords of type Get Parameter in the tasks table, and will send the request
        /// to the decoder (the ones that have a status of completed will be sent). 
        /// </summary>
        /// <param name="tokens"></param>
        public static void CreateGetParamTasks(IEnumerable<GetParameterTaskToken> tokens)
        {

            Parameters.CreateGetParamTasksInDB(tokens);
            // tokens is enumerated again here after the database call, so a lazily built sequence
            // would be evaluated twice.
            MessageDistributer.DistributeDataMessage(new AppBulkMessage(
                tokens.Select(t => new ReadParamTaskMessage(t.Parameter.DeviceID, t.TaskID, t.Parameter.ParameterName))));
        }


        /// <summary>
        /// This function will put TaskRecords of type Set Parameter in the tasks table, and will send the request
        /// to the decoder (the ones that have a status of completed will be sent). 
        /// </summary>
        /// <param name="tokens"></param>
        public static void CreateSetParamTasks(IEnumerable<SetParameterTaskToken> tokens)
        {
            Parameters.CreateSetParamTasksInDB(tokens);
            // Write messages are addressed by UnitID, not Parameter.DeviceID as reads are, and
            // pass ReloadFromFlash through. tokens is enumerated a second time here.
            MessageDistributer.DistributeDataMessage(
               new AppBulkMessage(
                   tokens.Select(
                       t => new WriteParamTaskMessage(t.UnitID, t.TaskID, t.Parameter.Name, t.Parameter.Value, t.Parameter.ReloadFromFlash))));
        }

        public static spOTAGetParamValResult GetParameterFromDB(string certificateName, Guid requestId, int unitId, string paramName)
        {
            return Parameters.GetParamVal(certificateName, requestId, unitId, paramName);

        }
    }
}
