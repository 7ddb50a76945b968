using System;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using MelnoLia.Common.Entities;
using Microsoft.Practices.EnterpriseLibrary.Data;
using MelnoLia.Dal;
using System.Data;

namespace MelnoLia.Dal
{
	public static class CommonUtilities
	{
		private const string DbName = "CoreDB";

		private static UtilsDataContext CreateUtilsDataContext()
		{
			Contract.Ensures(Contract.Result<UtilsDataContext>() != null);

			var db = DatabaseFactory.CreateDatabase(DbName);
			return new UtilsDataContext(db.ConnectionString);
		}

		/// <summary>
		/// Determines whether the specified unit ID is found in our database.
		/// </summary>
		/// <param name="unitId">The Unit ID (i.e. Device ID without the subordinate ID).</param>
		/// <returns><c>true</c> if the unit exists, or <c>false</c> if it doesn't.</returns>
		public static bool? IsUnitExist(string certificateName, Guid requestId, int unitId)
		{
			using (var dc = CreateUtilsDataContext())
			{
				var res = dc.spCheckIfUnitExists(certificateName, requestId, unitId);

				// Only a procedure return value whose text is "1" counts as an existing unit. Any
				// other value gives false.
				return res.ReturnValue.ToString() == "1";
			}
		}

		private static PackagesDataContext CreatePkgsDataContext()
		{
			Contract.Ensures(Contract.Result<PackagesDataContext>() != null);

			var db = DatabaseFactory.CreateDatabase(DbName);
			return new PackagesDataContext(db.ConnectionString);
		}

		/// <summary>
		/// Gets the list of devices corresponding to a parent unit.
		/// </summary>
		/// <param name="unitId">The unit, or parent's ID</param>
		public static Device[] GetDevices(string unitId)
		{
			using (var dc = CreatePkgsDataContext())
			{
				// StartsWith becomes an SQL LIKE prefix match. Every device whose ID begins with
				// unitId is returned, and an empty unitId matches all devices.
				var devices = dc.Devices.Where(device => device.ID.StartsWith(unitId));
				// The rows are read here, before the context is disposed.
				return devices.ToArray();
			}
		}
	}
}
