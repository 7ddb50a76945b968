/*
 * Handles a WCF service's unit-parameter operations: reading stored values, queuing read and write
 * tasks for units, and listing the parameters the protocol factories know. Each public method runs
 * its body inside TimedLog.Return, tagged with the per-instance RequestId and a label. The
 * multi-unit methods sort units into three groups: those that do not exist, those with no cached
 * software version, and the rest, grouped by version. They check each parameter against
 * MessageFactory for that version and return one result per unit and parameter, carrying failure
 * flags or task IDs. Writes check names and value types against GetFullParameterList before any
 * unit is looked up.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.Contracts;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using SOLRINEX.Framework.Protocol.Factory;
using SOLRINEX.Framework.Protocol.Unit.Interface.Parameters;
using SOLRINEX.ServiceModel.Dispatcher;
using MelnoLia.BLL;
using MelnoLia.Common;
using MelnoLia.Common.Contracts;
using MelnoLia.Common.Entities;
using MelnoLia.Contracts;
using MelnoLia.Exceptions;
using MelnoLia.Exceptions.Parameters;
using MelnoLia.Settings;
using MelnoLia.Utilities;
using ParameterType = SOLRINEX.Framework.Protocol.Unit.Interface.Parameters.ParameterType;

namespace MelnoLia
{
    /// <summary>
    /// Exceptions thrown by the operations go through the ServiceFaultConverter named here.
    /// </summary>
    [ErrorHandlerBehaviour(ExceptionToFaultConverter = typeof (ServiceFaultConverter))]
    public class ParameterRequests : IParameters
    {
        /// <summary>
        /// Identity name of the calling client, taken once at construction and passed to the
        /// unit-existence and database lookups.
        /// </summary>
        private readonly string CertificateName;
        /// <summary>
        /// A new Guid for each instance, passed to every TimedLog and lookup call so their entries
        /// can be tied together.
        /// </summary>
        private readonly Guid RequestId;

        public ParameterRequests()
        {
            // With no security context the name is the empty string, not null.
            CertificateName = ServiceSecurityContext.Current == null ? "" : ServiceSecurityContext.Current.PrimaryIdentity.Name;
            RequestId = Guid.NewGuid();
        }

        /// <summary>
        /// Reads one parameter value straight from the database; no task is queued for the unit. An
        /// unknown unit throws NoSuchUnitIDException, and a missing database row throws
        /// ArgumentException naming paramName.
        /// </summary>
        public string DBGetUnitParam(int unitId, string paramName)
        {
            return TimedLog.Return(RequestId, "ParameterRequests.DBGetUnitParam", new {unitId, paramName}, delegate
                                                                                                                 {
                                                                                                                     bool unitExist = CommonUtilities.IsUnitExist(CertificateName, RequestId, unitId);
                                                                                                                     if (unitExist == false)
                                                                                                                         throw new NoSuchUnitIDException(unitId);
                                                                                                                     spOTAGetParamValResult getParamsValues = UnitParameters.GetParameterFromDB(CertificateName, RequestId, unitId,
                                                                                                                                                                                paramName);
                                                                                                                     if (getParamsValues == null)
                                                                                                                         throw new ArgumentException("Parameter " + paramName + " does not exist", "paramName");
                                                                                                                     return getParamsValues.Parameter_Value;
                                                                                                                 });
        }

        /// <summary>
        /// Returns one result for each distinct unit and distinct name pair. For example, units
        /// {5,5,7} and names {"A","B"} give four results in the order (5,A), (5,B), (7,A), (7,B).
        /// Failures are flagged on the result rather than thrown. Passing results get the cached
        /// value if one exists, and a TaskID when a fresh read was queued.
        /// </summary>
        public GetParameterResult[] OTAGetUnitsParameters(int[] unitIDs, string[] parameterNames)
        {
            Contract.Requires<ArgumentNullException>(unitIDs != null);
            Contract.Requires<ArgumentOutOfRangeException>(unitIDs.Any(), "(you must specify at least one unit ID)");
            Contract.Requires<ArgumentOutOfRangeException>(unitIDs.All(v => v > 0), "(all unit IDs must be positive)");
            Contract.Requires<ArgumentOutOfRangeException>(parameterNames == null || parameterNames.Any(), "(if parameters are specified, it must include at least one)");
            Contract.Requires<ArgumentOutOfRangeException>(parameterNames == null || parameterNames.All(v => v != null), "(if parameters are specified, a parameter name must not be null)");
            Contract.Ensures(Contract.Result<GetParameterResult[]>() != null);
            Contract.Ensures(Contract.Result<GetParameterResult[]>().All(r => r != null));
            Contract.Ensures(parameterNames == null || Contract.Result<GetParameterResult[]>().Length >= unitIDs.Distinct().Count());

            var result = TimedLog.Return(RequestId, "ParameterRequests.OTAGetUnitParam", new { unitIDs, parameterNames }, delegate
                {
                    // Convert to arrays: duplicate unit IDs and parameter names will cause
                    // mysterious failures.
                    unitIDs = unitIDs.Distinct().ToArray();
                    // No parameter names, which the contract above allows, reads every known
                    // parameter.
                    parameterNames = (parameterNames ?? GetFullParameterList(false).Select(p => p.Name)).Distinct().ToArray();

                    // Every pair gets a result before any check, so units that fail keep a result
                    // with a flag set.
                    var results = unitIDs.SelectMany(unitID => parameterNames, (unitID, paramName) => new GetParameterResult
                    {
                        UnitID = unitID,
                        ParameterName = paramName
                    }).ToArray();

                    // Units reported as nonexistent are left out of the lookup, so the missing key
                    // at the check below marks them. Keys come from parsing the device's string ID
                    // back to an int.
                    var devices = PackageOperations.GetDevices(unitIDs.Except(PackageOperations.GetNonexistentDeviceIDs(unitIDs)).ToArray()).ToDictionary(d => int.Parse(d.ID));
                    var validParams = new List<GetParameterResult>();
                    foreach (GetParameterResult parameter in results)
                    {
                        int unitID = parameter.UnitID;
                        string paramName = parameter.ParameterName;
                        // The checks run in order and only the first failing one sets a flag. A
                        // missing unit is never also tested for its software version or parameter
                        // support.
                        if (!devices.ContainsKey(unitID))
                        {
                            parameter.UnitDoesNotExist = true;
                        }
                        else if (!devices[unitID].SoftwareVersion.HasValue)
                        {
                            parameter.UnitDoesNotHaveCachedSoftwareVersion = true;
                        }
                        else if (!MessageFactory.IsParamSupported(paramName, devices[unitID].SoftwareVersion.Value))
                        {
                            parameter.ParameterNotSupported = true;
                        }
                        else
                        {
                            // These results passed every check and are eligible for a cached value
                            // or a read task.
                            validParams.Add(parameter);
                        }
                    }



                    // Cached rows are fetched for every passing unit and for all requested names,
                    // then grouped by DeviceID for the per-result lookup below.
                    var dbValues = UnitParameters.GetCachedParameterValues(validParams.Select(p => p.UnitID).ToArray(), parameterNames).ToLookup(p => p.DeviceID);

                    var devicesToCheck = new List<Common.Entities.DeviceParameter>();
                    foreach (var parameter in validParams)
                    {
                        // SingleOrDefault throws if the cache holds more than one row for the same
                        // unit and name.
                        var v = dbValues[parameter.UnitID].SingleOrDefault(p => p.ParameterName == parameter.ParameterName);
                        // A read is queued when there is no cached row, no receive time, or the
                        // value's age is at least ParameterMaxAge. For example, with a 10-minute
                        // limit, a value received 12 minutes ago queues a read.
                        if (v == null || !v.ReceiveTime.HasValue || DateTime.Now - v.ReceiveTime >= DML.Default.ParameterMaxAge)
                        {
                            devicesToCheck.Add(new Common.Entities.DeviceParameter { DeviceID = parameter.UnitID, ParameterName = parameter.ParameterName });
                        }
                        // The cached value is still returned even when it is too old and a read
                        // was queued, so a caller can get a stale value plus a TaskID.
                        if (v != null)
                        {
                            parameter.ParameterValue = v.ParameterValue;
                        }
                    }

                    if (devicesToCheck.Count > 0)
                    {
                        var tasks = UnitParameters.CreateGetParamTasks(devicesToCheck.ToArray());
                        // The lookup is built over all results. Because unit IDs and names were
                        // made distinct, each unit and name pair matches exactly one result, which
                        // Single requires.
                        var paramsToTasks = results.ToLookup(p => p.UnitID);
                        foreach (var getTaskToken in tasks)
                        {
                            var parameter = paramsToTasks[getTaskToken.Parameter.DeviceID].Single(p => p.ParameterName == getTaskToken.Parameter.ParameterName);
                            parameter.TaskID = getTaskToken.TaskID;
                        }
                    }


                    return results;
                });

            return result;

        }

        /// <summary>
        /// Queues a read of every parameter each unit's software version can read, and returns a
        /// result per unit and parameter with the queued TaskID. Results come in this order:
        /// missing units first, then units without a version, then each version group's parameters
        /// by device.
        /// </summary>
        public GetParameterResult[] OTAGetAllUnitsParameters(int[] unitIDs)
        {
            Contract.Requires<ArgumentNullException>(unitIDs != null);
            Contract.Requires<ArgumentOutOfRangeException>(unitIDs.Any(), "(you must specify at least one unit ID)");
            Contract.Requires<ArgumentOutOfRangeException>(unitIDs.All(v => v > 0), "(all unit IDs must be positive)");
            Contract.Ensures(Contract.Result<GetParameterResult[]>() != null);
            Contract.Ensures(Contract.Result<GetParameterResult[]>().All(r => r != null));

            return TimedLog.Return(RequestId, "ParameterRequests.OTAGetAllUnitsParameters", new { unitIDs }, delegate
                {
                    var result = new List<GetParameterResult>();

                    var rejectedUnitIDs = PackageOperations.GetNonexistentDeviceIDs(unitIDs);

                    // When exactly one unit is requested and it is missing, the call throws
                    // instead of returning a flagged result.
                    if (unitIDs.Length == 1 && rejectedUnitIDs.Length == 1)
                        throw new NoSuchUnitIDException(unitIDs[0]);

                    result.AddRange(rejectedUnitIDs.Select(deviceID => new GetParameterResult
                        {
                            UnitID = deviceID,
                            UnitDoesNotExist = true
                        }));

                    var devices = PackageOperations.GetDevices(unitIDs.Except(rejectedUnitIDs).ToArray());

                    // A deferred query over devices, evaluated again at each of its uses below.
                    var badFWs = from d in devices
                                 where d.SoftwareVersion.HasValue == false
                                 select d;

                    // Same single-unit rule for a unit whose software version is not cached.
                    if (unitIDs.Length == 1 && badFWs.Count() == 1)
                        throw new NoSuchFWVersionException(badFWs.First().SoftwareVersion.ToString());

                    result.AddRange(badFWs.Select(d => new GetParameterResult
                        {
                            UnitID = int.Parse(d.ID),
                            UnitDoesNotHaveCachedSoftwareVersion = true
                        }));

                    // After the units without a version are removed, every group key holds a
                    // version.
                    var groupedByFW = from d in devices.Except(badFWs)
                                      group d by d.SoftwareVersion
                                      into g
                                      select g;

                    var tasks = new List<GetParameterTaskToken>();
                    foreach (var group in groupedByFW)
                    {
                        // The readable parameter list is fetched once per version group, using the
                        // first device's version string, and shared by all devices in that group.
                        var unitParams = MessageFactory.UnitListReadParameters(group.FirstOrDefault().SoftwareVersion.ToString());
                        foreach (var unitParam in unitParams)
                        {
                            foreach (Device device in group)
                            {
                                // The same Guid goes into the task token and the returned result,
                                // which is how the caller's TaskID matches the queued task.
                                var taskID = Guid.NewGuid();
                                tasks.Add(new GetParameterTaskToken(new Common.Entities.DeviceParameter
                                    {
                                        DeviceID = int.Parse(device.ID),
                                        ParameterName = unitParam.Name
                                    }, taskID));
                                result.Add(new GetParameterResult
                                    {
                                        UnitID = int.Parse(device.ID),
                                        ParameterName = unitParam.Name,
                                        TaskID = taskID
                                    });
                            }
                        }
                    }

                    // Tasks are queued only after all results are built. This overload takes the
                    // tokens built above, so the return value is not needed.
                    UnitParameters.CreateGetParamTasks(tasks);

                    return result.ToArray();
                });
        }

        /// <summary>
        /// Maps a protocol parameter type to the exact CLR type a value must have to be written.
        /// Any other enum value throws ArgumentOutOfRangeException.
        /// </summary>
        private static Type GetClrType(ParameterType type)
        {
            switch (type)
            {
                case ParameterType.Byte:
                    return typeof(Byte);
                case ParameterType.Short:
                    return typeof(Int16);
                case ParameterType.Integer:
                    return typeof(Int32);
                case ParameterType.String:
                    return typeof(string);
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// Validates the whole request, then queues a write task per supported unit and parameter.
        /// Results are sorted by unit and then by parameter name. Validation failures throw before
        /// any device lookup, so no tasks are queued for an invalid request.
        /// </summary>
        public SetParameterResult[] OTASetUnitsParameters(int[] unitIDs, Parameter[] parameters)
        {
            Contract.Requires<ArgumentNullException>(unitIDs != null);
            Contract.Requires<ArgumentOutOfRangeException>(unitIDs.Any(), "(you must specify at least one unit ID)");
            Contract.Requires<ArgumentOutOfRangeException>(unitIDs.All(v => v > 0), "(all unit IDs must be positive)");
            Contract.Requires<ArgumentNullException>(parameters != null);
            Contract.Requires<ArgumentOutOfRangeException>(parameters.Any(), "(you must specify at least one parameter)");
            Contract.Requires<ArgumentOutOfRangeException>(parameters.All(v => v != null), "(a parameter must not be null)");
            Contract.Ensures(Contract.Result<SetParameterResult[]>() != null);
            Contract.Ensures(Contract.Result<SetParameterResult[]>().All(r => r != null));
            Contract.Ensures(Contract.Result<SetParameterResult[]>().Length >= unitIDs.Distinct().Count());

            var result = TimedLog.Return(RequestId, "ParameterRequests.OTAGetUnitParam", new { unitIDs, parameters }, () =>
            {
                // Fewer distinct names than names means a repeat. For example, {"A","A","B"} gives
                // 3 > 2 and throws DuplicateParameterException.
                if (parameters.Select(p => p.Name).Count() > parameters.Select(p => p.Name).Distinct().Count())
                    throw new DuplicateParameterException();
                // GetFullParameterList already removes duplicate names, so ToDictionary cannot hit
                // a duplicate key. Only writable parameters are present.
                var allParams = GetFullParameterList(true).ToDictionary(p => p.Name);
                // Names missing from the writable list are collected and reported together in one
                // exception.
                var nonWritableParams = parameters.Where(p => !allParams.ContainsKey(p.Name)).Select(p => p.Name).ToArray();
                if (nonWritableParams.Length > 0)
                    throw new ParameterDoesNotExistOrNotWriteableException(nonWritableParams);
                // Types are compared exactly, with no widening. A Short parameter sent as a boxed
                // Int32 reports "Name: X, Expected: Int16, Actual: Int32". A null value always
                // mismatches, because GetClrType never returns null.
                var badTypeParams =
                    parameters.Select(
                        p => new { p.Name, Expected = GetClrType(allParams[p.Name].ParamType), Actual = p.Value == null ? null : p.Value.GetType() })
                        .Where(p => p.Expected != p.Actual)
                        .Select(p => "Name: " + p.Name + ", Expected: " + p.Expected.Name + ", Actual: " + (p.Actual == null ? "null" : p.Actual.Name))
                        .ToArray();
                if (badTypeParams.Length > 0)
                    throw new ParameterTypeMismatchException(badTypeParams);

                var results = new List<SetParameterResult>();

                var rejectedUnitIDs = PackageOperations.GetNonexistentDeviceIDs(unitIDs);

                results.AddRange(rejectedUnitIDs.Select(deviceID => new SetParameterResult
                    {
                        UnitID = deviceID,
                        UnitDoesNotExist = true
                    }));

                var devices = PackageOperations.GetDevices(unitIDs.Except(rejectedUnitIDs).ToArray());

                var badFWs = from d in devices
                             where d.SoftwareVersion.HasValue == false
                             select d;

                results.AddRange(badFWs.Select(d => new SetParameterResult
                    {
                        UnitID = int.Parse(d.ID),
                        UnitDoesNotHaveCachedSoftwareVersion = true
                    }));

                // Grouping on SoftwareVersion.Value gives a non-nullable key, which
                // IsParamSupported takes directly.
                var groupedByFW = from d in devices.Except(badFWs)
                                  group d by d.SoftwareVersion.Value
                                      into g
                                      select g;

                var tasks = new List<SetParameterTaskToken>();
                foreach (var fwGroup in groupedByFW)
                {
                    foreach (var parameter in parameters)
                    {
                        // An unsupported parameter adds a flagged result for every device in the
                        // group, with no SetTaskID. The loop then moves on to the next parameter.
                        if (MessageFactory.IsParamSupported(parameter.Name, fwGroup.Key) == false)
                        {
                            results.AddRange(fwGroup.Select(d => new SetParameterResult
                                {
                                    UnitID = int.Parse(d.ID),
                                    ParameterName = parameter.Name,
                                    ParameterNotSupported = true
                                }));
                            continue;
                        }
                        foreach (Device device in fwGroup)
                        {
                            // This Guid appears both in the queued task and in the result's
                            // SetTaskID.
                            var newTaskID = Guid.NewGuid();
                            tasks.Add(new SetParameterTaskToken(int.Parse(device.ID), parameter, newTaskID));
                            results.Add(new SetParameterResult
                                {
                                    UnitID = int.Parse(device.ID),
                                    ParameterName = parameter.Name,
                                    ParameterValue = parameter.Value,
                                    SetTaskID = newTaskID
                                });
                        }
                    }
                }

                UnitParameters.CreateSetParamTasks(tasks);

                // When enabled, each queued write is followed by a read of the same parameter.
                // Only results holding a SetTaskID are used, so flagged results get no GetTaskID.
                if (DML.Default.DoGetAfterSet)
                {
                    var goodResults = results.Where(r => r.SetTaskID.HasValue);
                    var getTasksByUnitID = UnitParameters.CreateGetParamTasks(goodResults.Select(r => new Common.Entities.DeviceParameter
                        {
                            DeviceID = r.UnitID,
                            ParameterName = r.ParameterName
                        }).ToArray()).ToLookup(t => t.Parameter.DeviceID);

                    // The returned read tokens are grouped by unit, and each good result takes the
                    // TaskID of the token with its parameter name. Names are distinct, as checked
                    // earlier.
                    goodResults.ForEach(r => r.GetTaskID = getTasksByUnitID[r.UnitID].Single(t => t.Parameter.ParameterName == r.ParameterName).TaskID);
                }

                // Unit-level failure results have no ParameterName. The default string ordering
                // puts null first, so they sort ahead of that unit's parameter results.
                return results.OrderBy(r => r.UnitID).ThenBy(r => r.ParameterName).ToArray();
            });

            return result;

        }

        /// <summary>
        /// Lists the readable or writable parameters for one unit, looked up by unit ID. The unit
        /// must exist for this caller, or NoSuchUnitIDException is thrown.
        /// </summary>
        public ParameterListCompositeType GetParameterList(int unitId, bool onlyWritable)
        {
            Contract.Requires<ArgumentOutOfRangeException>(unitId > 0, "(Unit IDs must be positive)");
            Contract.Ensures(Contract.Result<ParameterListCompositeType>() != null);

            var result = TimedLog.Return(RequestId, "ParameterRequests.GetParameterList", new { unitId, onlyWritable }, delegate
            {
                bool unitExists = CommonUtilities.IsUnitExist(CertificateName, RequestId, unitId);
                if (unitExists == false)
                    throw new NoSuchUnitIDException(unitId);
                // The cast to uint is within range because unitId was required to be positive.
                var parameters = onlyWritable ? MessageFactory.UnitListWriteParameters((uint)unitId) : MessageFactory.UnitListReadParameters((uint)unitId);
                return ListConverters.IH2UParameterListToParameterListCompositeType(parameters);
            });
            return result;
        }

        /// <summary>
        /// Same listing as the overload above, but chosen by a software version string, with no
        /// unit-existence check.
        /// </summary>
        public ParameterListCompositeType GetParameterList(string fwVersion, bool onlyWritable)
        {
            Contract.Requires<ArgumentOutOfRangeException>(!string.IsNullOrEmpty(fwVersion), "(FW version cannot be null or empty)");
            Contract.Ensures(Contract.Result<ParameterListCompositeType>() != null);

            var result = TimedLog.Return(RequestId, "ParameterRequests.GetParameterList", new { fwVersion, onlyWritable }, delegate
                {
                    var parameters = onlyWritable ? MessageFactory.UnitListWriteParameters(fwVersion) : MessageFactory.UnitListReadParameters(fwVersion);
                    return ListConverters.IH2UParameterListToParameterListCompositeType(parameters);
                });
            return result;
        }

        /// <summary>
        /// Merges the parameter lists of every supported software version from the v4 and v5
        /// factories into one list with one entry per name. The v4 versions are enumerated first.
        /// </summary>
        public ParameterIdentifier[] GetFullParameterList(bool onlyWritable)
        {
            Contract.Ensures(Contract.Result<ParameterIdentifier[]>() != null);
            Contract.Ensures(Contract.Result<ParameterIdentifier[]>().All(p => p != null));
            Contract.Ensures(!onlyWritable || Contract.Result<ParameterIdentifier[]>().All(p => p.IsWritable));

            var result = TimedLog.Return(RequestId, "ParameterRequests.GetFullParameterList", new { onlyWritable }, delegate
            {
                // Distinct keeps the first entry seen for each name. If two versions describe the
                // same name differently, the earliest one's writability, type and security level
                // are used.
                var value = SOLRINEX.Framework.Protocol.Unit.v4.MajorVersionFactory.Factory.GetSupportedFWs()
                    .SelectMany(fw => SOLRINEX.Framework.Protocol.Unit.v4.MajorVersionFactory.Factory[fw].UnitParameters.ListParameters())
                    .Concat(SOLRINEX.Framework.Protocol.Unit.v5.MajorVersionFactory.Factory.GetSupportedFWs()
                        .SelectMany(fw => SOLRINEX.Framework.Protocol.Unit.v5.MajorVersionFactory.Factory[fw].UnitParameters.ListParameters()))
                    .Distinct(new GenericEqualityComparer<IUnitParameter>(
                        (p1, p2) => p1.Name == p2.Name,
                        p => p.Name.GetHashCode()))
                    .Select(p => new ParameterIdentifier
                    {
                        Name = p.Name,
                        IsWritable = p.IsWritable,
                        ParamType = p.ParamType,
                        SecurityLevel = p.SecurityLevel
                    });

                // Filtering runs after duplicates are removed. A name first seen as non-writable
                // is therefore left out of the writable list even if a later version marks it
                // writable.
                if (onlyWritable)
                    value = value.Where(p => p.IsWritable);

                // ToArray runs the whole deferred query here, inside the timed call.
                return value.ToArray();
            });

            return result;
        }
    }
}
