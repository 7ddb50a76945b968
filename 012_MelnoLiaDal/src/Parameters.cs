using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Collections;
using SOLRINEX.Framework.Protocol.App;
using MelnoLia.Common;
using MelnoLia.Common.Contracts;
using MelnoLia.Common.Entities;
using MelnoLia.Common.Entities.BulkTables;
using MelnoLia.Dal.Exceptions;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Linq;
using Array = System.Array;

namespace MelnoLia.Dal
{
	/// <summary>
	/// Provides access to parameter services.
	/// </summary>
	public static class Parameters
	{
		/// <summary>
		/// Retrieves a device parameter in realtime, by negotiating it with the device.
		/// </summary>
		/// <param name="requestId">The RequestID provided by <see cref="Protocol.OTAApplication.GetParamValAsync"/>.</param>
		/// <param name="unitId">The Unit ID (i.e. Device ID without the subordinate ID).</param>
		/// <param name="paramName">Parameter name to request. Not case-sensitive.</param>
		/// <returns>
		/// The parameter value requested from the device.
		/// </returns>
		public static spOTAGetParamValResult GetParamVal(string CertificateName, Guid requestId, int unitId, string paramName)
		{
			// Only the first row the procedure returns is used; the result is null when it returns
			// no row.
			using (var dc = CreateDataContext())
			{
				return dc.spOTAGetParamVal(CertificateName, requestId, unitId, paramName).FirstOrDefault();
			}
		}

		/// <summary>
		/// Returns a cached parameter from CoreDB.
		/// This method can return more than one value for each parameter if multiple SIDs exist.
		/// </summary>
		/// <param name="unitIDs">Only parameters belonging to these units will be returned.</param>
		/// <param name="parameterNames">Only parameters with these names will be returned.</param>
		/// <returns>The parameter values cached.</returns>
		public static DeviceParameter[] GetCachedParameterValues(int[] unitIDs, string[] parameterNames)
		{
			Contract.Requires(unitIDs != null);
			// Unit IDs must be positive. An empty array is allowed and returns no rows.
			Contract.Requires(unitIDs.All(id => id > 0));
			Contract.Requires(parameterNames != null);
			Contract.Requires(parameterNames.All(n => !string.IsNullOrWhiteSpace(n)));

			using (var dc = CreateDataContext())
			{
				// LINQ to SQL turns Contains over a local array into an SQL IN list, so the
				// filtering runs in CoreDB rather than in memory.
				var query = dc.DeviceParameters.Where(param => unitIDs.Contains(param.DeviceID));
				if (parameterNames != null)
					query = query.Where(param => parameterNames.Contains(param.ParameterName));

				// ToArray runs the query before the context is disposed. A deferred query returned
				// from here could not run after disposal.
				return query.ToArray();
			}
		}

		/// <summary>
		/// Enqueues a task (in DB) to create a list of parameters.
		/// </summary>
		/// <param name="deviceParameters">A list of the device PARAMETERS to retrieve.</param>
		/// <returns>A list of tokens, each including a unique task for every parameter being requested.</returns>
		public static GetParameterTaskToken[] CreateGetParamTasksInDB(DeviceParameter[] deviceParameters)
		{
			Contract.Requires(deviceParameters != null);
			Contract.Requires(deviceParameters.All(d => d != null && d.DeviceID > 0 && !string.IsNullOrWhiteSpace(d.ParameterName)));

			var mngr = new BulkInsertManager<UplinkTasksRow>(new UplinkTasksDataTable());

			// ToArray fixes each Guid once. A lazy Select would create new Guids on every
			// enumeration, so the returned TaskIDs would not match the queued rows.
			var tokens = deviceParameters.Select(param => new GetParameterTaskToken(param, Guid.NewGuid())).ToArray();
			foreach (var token in tokens)
			{
				var row = mngr.NewRow();
				row.UnitId = token.Parameter.DeviceID;
				row.Status = (short)TaskStatus.NotHandled;
				// The name is stored as ASCII bytes, so any non-ASCII character becomes '?'.
				row.Data = Encoding.ASCII.GetBytes(token.Parameter.ParameterName);
				row.StatusChangeTime = DateTime.Now;
				row.TaskId = token.TaskID;
				row.TaskType = (short)TaskType.LiveGetParameter;
				// A new task starts with no packet progress and no retries.
				row.TotalPackets = 0;
				row.PacketsCompleted = 0;
				row.RetryCounter = 0;
				row.RetryDelayed = false;
				mngr.AddDataRow(row);
			}

			// Rows are only collected in memory until this single bulk write.
			mngr.WriteToDb();

			// Each token's TaskID equals the TaskId of one queued row, so callers can track their
			// request by it.
			return tokens;
		}

		/// <summary>
		/// Enqueues a task (in DB) for each of the given parameter tokens.
		/// </summary>
		public static void CreateGetParamTasksInDB(IEnumerable<GetParameterTaskToken> tokens)
		{
			Contract.Requires(tokens != null);
			// Task IDs come from the caller here instead of being generated, so an empty Guid is
			// rejected.
			Contract.Requires(tokens.All(t => t.Parameter.DeviceID > 0 && t.Parameter != null && !string.IsNullOrWhiteSpace(t.Parameter.ParameterName) && t.TaskID != Guid.Empty));

			var mngr = new BulkInsertManager<UplinkTasksRow>(new UplinkTasksDataTable());
			foreach (var token in tokens)
			{
				var row = mngr.NewRow();
				row.UnitId = token.Parameter.DeviceID;
				row.Status = (short)TaskStatus.NotHandled;
				row.Data = Encoding.ASCII.GetBytes(token.Parameter.ParameterName);
				row.StatusChangeTime = DateTime.Now;
				row.TaskId = token.TaskID;
				row.TaskType = (short)TaskType.LiveGetParameter;
				row.TotalPackets = 0;
				row.PacketsCompleted = 0;
				row.RetryCounter = 0;
				row.RetryDelayed = false;
				mngr.AddDataRow(row);
			}

			mngr.WriteToDb();
		}

		/// <summary>
		/// Enqueues a task (in DB) to set a list of parameters.
		/// </summary>
		public static void CreateSetParamTasksInDB(IEnumerable<SetParameterTaskToken> tokens)
		{
			Contract.Requires(tokens != null);
			Contract.Requires(tokens.All(t => t.UnitID > 0 && t.Parameter != null && !string.IsNullOrWhiteSpace(t.Parameter.Name) && t.Parameter.Value != null && t.TaskID != Guid.Empty));

			var mngr = new BulkInsertManager<UplinkTasksRow>(new UplinkTasksDataTable());
			foreach (var token in tokens)
			{
				var row = mngr.NewRow();
				row.UnitId = token.UnitID;
				row.Status = (short)TaskStatus.NotHandled;

				using (var stream = new MemoryStream())
				{
					// Data holds a binary-serialized Tuple<string, object, bool> of name, value
					// and reload-from-flash flag. Whatever reads the task must deserialize that
					// exact type. A value whose type is not serializable makes Serialize throw.
					new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter()
						.Serialize(stream, new Tuple<string/*Name*/, object/*Value*/, bool>(token.Parameter.Name, token.Parameter.Value, token.Parameter.ReloadFromFlash));
					row.Data = stream.ToArray();
				}

				row.StatusChangeTime = DateTime.Now;
				row.TaskId = token.TaskID;
				row.TaskType = (short)TaskType.LiveSetParameter;
				row.TotalPackets = 0;
				row.PacketsCompleted = 0;
				row.RetryCounter = 0;
				row.RetryDelayed = false;
				mngr.AddDataRow(row);
			}

			mngr.WriteToDb();
		}

		#region Private methods
		[Pure]
		static UnitParametersDataContext CreateDataContext()
		{
			// Every call opens a new context on the "CoreDB" connection, and the caller must
			// dispose it.
			Contract.Ensures(Contract.Result<UnitParametersDataContext>() != null);

			var db = DatabaseFactory.CreateDatabase("CoreDB");
			return new UnitParametersDataContext(db.ConnectionString);
		}
		#endregion
	}
}
