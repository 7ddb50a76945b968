/*
 * Serves a device lookup as a service operation, tagging each call with the caller's identity name
 * and a request id. The constructor captures both, and GetDeviceList hands them to TimedLog
 * together with the lookup it runs.
 */
using System;
using System.ServiceModel;

using SOLRINEX.ServiceModel.Dispatcher;
using MelnoLia.BLL;
using MelnoLia.Common.Entities;
using MelnoLia.Utilities;

namespace MelnoLia
{
    /// <summary>
    /// Exceptions thrown by the operations below are turned into faults by ServiceFaultConverter.
    /// </summary>
    [ErrorHandlerBehaviour(ExceptionToFaultConverter = typeof(ServiceFaultConverter))]
    public class CommonRequests : ICommon
    {
        private string certificateName;
        private Guid requestId;

        public CommonRequests()
        {
            // Outside a secured call, Current is null, so the name falls back to empty instead of
            // dereferencing null.
            certificateName = ServiceSecurityContext.Current == null ? String.Empty : ServiceSecurityContext.Current.PrimaryIdentity.Name;
            // A new id per instance; under a per-call host, each request gets its own.
            requestId = Guid.NewGuid();
        }

        #region ICommon Members

        /// <summary>
        /// The devices whose ID starts with unitId.
        /// </summary>
        public Device[] GetDeviceList(string unitId)
        {
            return TimedLog.Return(
                requestId,
                "CommonRequests.GetDeviceList",
                new { unitId, certificateName },
                delegate()
                {
                    return CommonUtilities.GetDevices(unitId);
                });
        }

        #endregion
    }
}
