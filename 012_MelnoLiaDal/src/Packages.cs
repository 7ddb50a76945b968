using System;
using System.Data.Linq;
using System.Data.SqlClient;
using System.Diagnostics.Contracts;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using SOLRINEX.Framework;
using MelnoLia.Common;
using MelnoLia.Common.Entities;
using MelnoLia.Common.Entities.Packages;
using MelnoLia.Common.Entities.BulkTables;
using MelnoLia.Common.Contracts;
using MelnoLia.Dal.Exceptions;

namespace MelnoLia.Dal
{
	/// <summary>
	/// Contains methods relating to packages.
	/// </summary>
	public static class Packages
	{
		#region Constants

		/// <summary>
		/// The device version ID of V5 devices.
		/// </summary>
		private const int V5DeviceVersionID = 500;

		#endregion



		#region Queries

		#region Package methods

		/// <summary>
		/// Determines if a device version is retired.
		/// </summary>
		/// <param name="deviceVersionID">The ID of the device version to check.</param>
		/// <returns>True if the specified device version is retired, false otherwise.</returns>
		/// <remarks>This method does a read on the database.</remarks>
		/// <exception cref="NonexistentDeviceVersionIDException">Thrown when the specified device version ID is invalid.</exception>
		[Pure]
		public static bool IsDeviceVersionRetired(int deviceVersionID)
		{
			using (PackagesDataContext db = CreateDataContext())
			{
				// This throws NonexistentDeviceVersionIDException for an unknown ID rather than
				// returning false.
				return GetDeviceVersion(deviceVersionID, db).Retired;
			}
		}

		/// <summary>
		/// Gets a package by version from the database.
		/// </summary>
		/// <param name="version">The version of the package.</param>
		/// <param name="loadModules">True to fully load all modules for the package, false to load the modules with their file contents set to null (the default).</param>
		/// <returns>The Package object corresponding to the package to get.</returns>
		/// <remarks>This method does a read on the database.</remarks>
		/// <exception cref="NonexistentPackageVersionException">Thrown when the specified package version is invalid.</exception>
		[Pure]
		public static Package GetByVersion(int version, bool loadModules = false)
		{
			using (PackagesDataContext db = CreateDataContext())
			{
				db.LoadOptions = GetLoadOptions(loadModules);
				// Disposing the context at the end of this block means lazy associations not
				// covered by the load options are unavailable afterwards. With loadModules false,
				// Modules are not eager-loaded.
				return GetByVersion(version, db);
			}
		}

		/// <summary>
		/// Determines if an existing package has an identical version number as the specified.
		/// </summary>
		/// <param name="version">The version number to check.</param>
		/// <returns>True if an existing package has an identical version number as the specified number, false otherwise.</returns>
		/// <remarks>This method does a read on the database.</remarks>
		[Pure]
		public static bool Exists(int version)
		{
			using (PackagesDataContext db = CreateDataContext())
			{
				return (from p in db.Packages
				        where p.Version == version
				        select p).Any();
			}
		}

		/// <summary>
		/// Stores a new package in the database.
		/// </summary>
		/// <param name="version">The unique version number of the new package.</param>
		/// <param name="description">The package's description.</param>
		/// <param name="availabilityTypeID">The package's availability type ID.</param>
		/// <param name="restartTimeout">The amount of time (in seconds) to wait for the device to restart after the package upgrade. Null, which is the default value, to use the device default.</param>
		/// <param name="supportedDeviceVersionIDs">The IDs of the device versions that the new package supports. Cannot be null or empty.</param>
		/// <param name="modules">The package's modules.</param>
		/// <remarks>This method does a write on the database.</remarks>
		/// <exception cref="NonexistentDeviceVersionIDException">Thrown when one or more device version IDs specified in <paramref name="supportedDeviceVersionIDs"/> are invalid.</exception>
		/// <exception cref="NonexistentAvailabilityTypeIDException">Thrown when the specified availability type ID is invalid.</exception>
		/// <exception cref="CannotCreatePackageWithRetiredDeviceVersionException">Thrown when one or more of the device versions specified in <paramref name="supportedDeviceVersionIDs"/> are retired.</exception>
		/// <exception cref="V5PackageMustBeOnlyV5Exception">Thrown when the package specifies a V5 device version in <paramref name="supportedDeviceVersionIDs"/> but also specifies other device versions.</exception>
		/// <exception cref="V5PackageMustContainHexCrcOrBoth">Thrown when the package specifies a V5 device version in <paramref name="supportedDeviceVersionIDs"/> but does not contain either a HEX or CRC file, or both.</exception>
		[ContractVerification(true)]
		public static void RegisterNew(int version, string description, int availabilityTypeID, int? restartTimeout, int[] supportedDeviceVersionIDs, PackageModule[] modules)
		{
			#region Contract

			Contract.Requires(description != null && description.Length <= 1000);
			// At least one positive device version ID is required. Duplicates are allowed and
			// removed below.
			Contract.Requires(supportedDeviceVersionIDs != null && supportedDeviceVersionIDs.Any() && supportedDeviceVersionIDs.All(v => v > 0));
			Contract.Requires(modules != null);
			Contract.Requires(modules.Length > 0);
			Contract.Requires(modules.All(m => m != null));

			#endregion



			using (PackagesDataContext db = CreateDataContext())
			{
				// Get rid of any duplicate IDs
				var distinctSupportedDeviceVersionIDs = supportedDeviceVersionIDs.Distinct().ToArray();

				// Gather the supported device versions
				var tempSupportedDeviceVersions = db.DeviceVersions
				                                    .Where(dv => distinctSupportedDeviceVersionIDs.Contains(dv.DeviceVersionID))
				                                    .ToArray();

				// Verify all device versions exist
				if (distinctSupportedDeviceVersionIDs.Count() != tempSupportedDeviceVersions.Length)
				{
					throw new NonexistentDeviceVersionIDException();
				}

				// Verify device versions are not retired
				if (tempSupportedDeviceVersions.Any(dv => dv.Retired))
				{
					throw new CannotCreatePackageWithRetiredDeviceVersionException();
				}

				// Verify V5-specific requirements
				if (tempSupportedDeviceVersions.Any(dv => dv.DeviceVersionID == V5DeviceVersionID))
				{
					VerifyV5Package(tempSupportedDeviceVersions, modules);
				}

				// Create package object now so we can fill it with associated entities without hitting the database
				Package newPackage = new Package()
				                   {
				                   	Version = version,
				                   	Description = description,
				                   	AvailabilityTypeID = availabilityTypeID,
				                   	RestartTimeout = restartTimeout,
				                   	CreationTime = DateTime.UtcNow,
				                   	ModificationTime = DateTime.UtcNow
				                   };
				
				// Register the objects with the database so that we can attach them
				db.Packages.InsertOnSubmit(newPackage);
				

				// Create a new supported device entity for the new package (which now has an ID) to attach the existing device version
				newPackage.SupportedDeviceVersions
				          .AddRange(
					          tempSupportedDeviceVersions.Select(dv => new SupportedDeviceVersion()
					                                                   { 
					                                                   	DeviceVersionID = dv.DeviceVersionID 
					                                                   }));

				// Create module objects for the new package with the specified size and hashes, but don't load up the file contents yet, in order to update the database ASAP
				newPackage.Modules.AddRange(modules);
				

				// All three rule checks above run before anything is written. A foreign key
				// failure during submit is turned into a domain exception by
				// ThrowAppropriateException.
				try
				{
					// Submit everything as a batch (all or nothing)
					db.SubmitChanges();
				}
				catch (SqlException ex)
				{
					ThrowAppropriateException(ex);
				}
			} // using (PackagesDataContext db = CreateDataContext())
		} // RegisterNew(int, string, int, int?, int[], PackageModule[])

		/// <summary>
		/// Updates an existing package stored in the database.
		/// </summary>
		/// <param name="version">The version of the existing package.</param>
		/// <param name="description">The new description for the existing package. Cannot be null.</param>
		/// <param name="availabilityTypeID">The new availability type ID for the existing package.</param>
		/// <param name="supportedDeviceVersionIDs">The new device version IDs supported by the existing package. Cannot be null or empty.</param>
		/// <param name="isRetired">The new retired flag for the existing package.</param>
		/// <remarks>This method does a read/write on the database.</remarks>
		/// <exception cref="NonexistentPackageVersionException">Thrown when the specified package version is invalid.</exception>
		/// <exception cref="NonexistentDeviceVersionIDException">Thrown when one or more device version IDs specified in <paramref name="supportedDeviceVersionIDs"/> are invalid.</exception>
		/// <exception cref="CannotLowerAvailabilityTypeException">Thrown when the specified availability type is lower than the package's current availability type.</exception>
		/// <exception cref="V5PackageMustBeOnlyV5Exception">Thrown when the package specifies a V5 device version in <paramref name="supportedDeviceVersionIDs"/> but also specifies other device versions.</exception>
		/// <exception cref="CannotRetireLatestGAPackageException">Thrown when the specified package has <pararef name="isRetired"/> set to true, but the specified package is a latest GA package for one or more device versions.</exception>
		/// <exception cref="PackageMustSupportLatestGALinkedDeviceVersionException">Thrown when the specified package is a latest GA package for one or more device versions, which must be supported by them.</exception>
		[ContractVerification(true)]
		public static void UpdateMetadata(int version, string description, int availabilityTypeID, int[] supportedDeviceVersionIDs, bool isRetired)
		{
			#region Contract

			Contract.Requires(description != null && description.Length <= 1000);
			Contract.Requires(supportedDeviceVersionIDs != null && supportedDeviceVersionIDs.Any() && supportedDeviceVersionIDs.All(v => v > 0));

			#endregion



			using (PackagesDataContext db = CreateDataContext())
			{
				
				#region Package and new device versions

				// Load options
				var lo = GetLoadOptions(false);
				// This eager-loads each supported row's DeviceVersion. The latest GA check below
				// reads LatestGAPackageID through it.
				lo.LoadWith<SupportedDeviceVersion>(sdv => sdv.DeviceVersion);
				db.LoadOptions = lo;

				// Get the package
				Package package = GetByVersion(version, db);
				

				// Get rid of any duplicate IDs
				var distinctSupportedDeviceVersionIDs = supportedDeviceVersionIDs.Distinct().ToArray();

				// Gather the supported device versions
				var tempSupportedDeviceVersions = db.DeviceVersions
				                                    .Where(dv => distinctSupportedDeviceVersionIDs.Contains(dv.DeviceVersionID))
				                                    .ToArray();

				#endregion



				#region Verify ideas

				// Verify new availability type
				if (availabilityTypeID < package.AvailabilityTypeID)
				{
					// Availability types may only rise or stay the same. This compares raw IDs, so
					// the IDs' order is what defines "lower".
					throw new CannotLowerAvailabilityTypeException();
				}

				// Verify all device versions exist
				if (distinctSupportedDeviceVersionIDs.Count() != tempSupportedDeviceVersions.Length)
				{
					throw new NonexistentDeviceVersionIDException();
				}

				// Verify V5-specific requirements
				if (tempSupportedDeviceVersions.Any(dv => dv.DeviceVersionID == V5DeviceVersionID) && tempSupportedDeviceVersions.Length > 1)
				{
					throw new V5PackageMustBeOnlyV5Exception();
				}

				// Verify that it doesn't stop being someone's latest GA package or violate latest GA restrictions
				var currentlyLinkedToDeviceVersions = package.SupportedDeviceVersions
					                                         .Where(sdv => sdv.DeviceVersion.LatestGAPackageID == package.PackageID)
					                                         .Select(sdv => sdv.DeviceVersionID);

				// A package that is still the latest GA for any device version cannot be retired.
				// SetLatestGA must first point those device versions at another package.
				if (isRetired && currentlyLinkedToDeviceVersions.Count() > 0)
				{
					throw new CannotRetireLatestGAPackageException();
				}

				// The package must keep supporting every device version that points to it as
				// latest GA. Example: if it is latest GA for versions 3 and 4 and the new list is
				// {3, 7}, then 4 is left over and the update is rejected.
				if (currentlyLinkedToDeviceVersions.Except(tempSupportedDeviceVersions.Select(dv => dv.DeviceVersionID)).Count() != 0)
				{
					throw new PackageMustSupportLatestGALinkedDeviceVersionException();
				}

				#endregion



				#region Update

				// Set the new attributes
				package.Description = description;
				package.AvailabilityTypeID = availabilityTypeID;
				package.Retired = isRetired;
				package.ModificationTime = DateTime.UtcNow;


				// Completely replace all of the supported device versions for stateless simplicity
				db.SupportedDeviceVersions.DeleteAllOnSubmit(package.SupportedDeviceVersions);
				package.SupportedDeviceVersions.Clear();

				package.SupportedDeviceVersions
				       .AddRange(
					       tempSupportedDeviceVersions.Select(dv => new SupportedDeviceVersion()
					                                                { 
					                                                	DeviceVersionID = dv.DeviceVersionID
					                                                }));
				
				
				try
				{
					// Submit changes
					db.SubmitChanges();
				} // try
				catch (SqlException ex)
				{
					ThrowAppropriateException(ex);
				} // catch (SqlException ex)

				#endregion

			} // using (PackagesDataContext db = CreateDataContext())
		} // UpdateMetadata(int, string, int, int[], bool)

		#endregion

		#region Package GA methods

		/// <summary>
		/// Gets the package set to the latest GA for the specified device version.
		/// </summary>
		/// <param name="deviceVersionID">The ID of the device version for which to get the latest GA package.</param>
		/// <returns>The Package object corresponding to the package that is the latest GA for the specified device version. May be null if there is no latest GA package set for the specified device version.</returns>
		/// <remarks>This method does a read on the database.</remarks>
		/// <exception cref="NonexistentDeviceVersionIDException">Thrown when the specified device version ID is invalid.</exception>
		[Pure]
		public static Package GetLatestGA(int deviceVersionID)
		{
			using (PackagesDataContext db = CreateDataContext())
			{
				var lo = GetLoadOptions(true);
				// This eager-loads LatestGAPackage along with its supported versions and modules
				// (load options true), so the result is usable after the context is disposed.
				lo.LoadWith<DeviceVersion>(p => p.LatestGAPackage);
				db.LoadOptions = lo;
				return GetDeviceVersion(deviceVersionID, db).LatestGAPackage;
			}
		} // GetLatestGA(int)

		/// <summary>
		/// Sets the new latest GA package for the specified device version.
		/// </summary>
		/// <param name="deviceVersionID">The ID of the device version for which to set the specified latest GA package.</param>
		/// <param name="packageVersion">The version of the new latest GA package.</param>
		/// <remarks>This method does a read/write on the database.</remarks>
		/// <exception cref="NonexistentDeviceVersionIDException">Thrown when the specified device version ID is invalid.</exception>
		/// <exception cref="NonexistentPackageVersionException">Thrown when the specified package version is invalid.</exception>
		/// <exception cref="System.ArgumentException">Thrown when the specified package does not support the specified device version.</exception>
		public static void SetLatestGA(int deviceVersionID, int packageVersion)
		{
			using (PackagesDataContext db = CreateDataContext())
			{
				// Load options
				db.LoadOptions = GetLoadOptions(false);
				
				// Get the specified package
				Package package = GetByVersion(packageVersion, db);
				
				// The package must list the device version, which keeps the rule UpdateMetadata
				// enforces: a latest GA package supports its device version. The device version is
				// looked up only after this check, so an unknown device version that isn't in the
				// list throws ArgumentException, not NonexistentDeviceVersionIDException.
				if (!package.SupportedDeviceVersionIDs.Contains(deviceVersionID))
				{
					throw new ArgumentException("The specified package does not support the specified device version, and so cannot be set as its latest GA.");
				}
				
				// Set the latest GA
				GetDeviceVersion(deviceVersionID, db).LatestGAPackage = package;

				// Make the change to the database
				db.SubmitChanges();
			}
		} // SetLatestGA(int, int)

		#endregion

		#region Lookup data and static data

		/// <summary>
		/// Gets the list of packages stored in the database.
		/// </summary>
		/// <param name="includeRetired">True to include retired packages, false to only include non-retired packages.</param>
		/// <returns>If packages exist, then an array of populated Package objects; otherwise an empty array.</returns>
		/// <remarks>This method does a read on the database.</remarks>
		[Pure]
		public static Package[] GetList(bool includeRetired)
		{
			Package[] value;
			using (PackagesDataContext db = CreateDataContext())
			{
				db.LoadOptions = GetLoadOptions(true);
				
				// Get the packages
				if (includeRetired)
				{
					value = db.Packages.ToArray();
				}
				else
				{
					// Only Retired is filtered. Packages for retired device versions are still
					// returned.
					value = db.Packages.Where(p => p.Retired == false).ToArray();
				}
			}


			#region Return

			Contract.Ensures(Contract.Result<Package[]>() != null);

			#endregion
			return value;
		} // GetList(bool)

		/// <summary>
		/// Gets the lookup tables used for packages.
		/// </summary>
		/// <returns>A LookupTables object containing the availability types and device versions.</returns>
		/// <remarks>This method does a read on the database.</remarks>
		[Pure]
		[ContractVerification(true)]
		public static LookupTables GetLookupTables()
		{
			LookupTables value;
			using (PackagesDataContext db = CreateDataContext())
			{
				value = new LookupTables()
				        {
				        	AvailabilityTypes = db.AvailabilityTypes.ToArray(),
				        	DeviceVersions = db.DeviceVersions.ToArray()
				        };
			}


			#region Return

			Contract.Ensures(Contract.Result<LookupTables>() != null);
			Contract.Ensures(Contract.Result<LookupTables>().AvailabilityTypes != null);
			Contract.Ensures(Contract.Result<LookupTables>().DeviceVersions != null);

			#endregion
			return value;
		} // GetLookupTables()

		#endregion

		#region Async action methods

		/// <summary>
		/// Gets the device versions of the specified devices.
		/// </summary>
		/// <param name="unitIDs">The unit IDs of the devices for which to get the device version. Cannot be null or empty.</param>
		/// <returns>An array of the distinct device version IDs of the specified devices.</returns>
		/// <remarks>This method does a read on the database.</remarks>
		/// <exception cref="NonexistentDeviceException">Thrown when none of the specified unit IDs exist in the database.</exception>
		[Pure]
		[ContractVerification(true)]
		public static int[] GetDeviceVersionsOfDevices(int[] unitIDs)
		{
			#region Contract

			Contract.Requires(unitIDs != null);
			Contract.Requires(unitIDs.Length > 0);
			Contract.Requires(unitIDs.All(unitID => unitID > 0));

			#endregion


			#region Code

			short[] temp;
			int[] value;
			using (PackagesDataContext db = CreateDataContext())
			{
				// Get the device versions from the database
				temp = unitIDs.DoInChunks(chunkIDs => db.Devices
				                                        .Where(d => chunkIDs.Select(id => id.ToString()).Contains(d.ID))
				                                        .Select(d => (short)d.Version),
				                          1000)
				              .Distinct()
				              .ToArray();

				// Verify
				if (temp.Length == 0)
				{
					throw new NonexistentDeviceException();
				}

				// The version is read as a short. It is widened to int to match the device version IDs
				// used elsewhere.
				value = temp.Select(v => (int)v)
						    .ToArray();
			}

			#endregion



			#region Return

			Contract.Ensures(Contract.Result<int[]>() != null);
			Contract.Ensures(Contract.Result<int[]>().Length > 0);
			Contract.Ensures(Contract.Result<int[]>().Length <= unitIDs.Length);
			Contract.Ensures(Contract.Result<int[]>().All(deviceVersion => deviceVersion > 0));

			#endregion
			return value;
		} // GetDeviceVersionsOfDevices(int[])

		/// <summary>
		/// De-pluralizes a device's version fields (hardware, software, version of unit) into its firmware version field.
		/// </summary>
		/// <param name="unitID">The unit ID of the device to get the firmware for.</param>
		/// <returns>The firmware application version of the specified device.</returns>
		/// <remarks>This method does a read on the database.</remarks>
		/// <exception cref="NonexistentDeviceException">Thrown when the specified unit ID does not exist in the database.</exception>
		/// <exception cref="MissingFirmwareVersionsException">Thrown when the device has a null software version field.</exception>
		[Pure]
		[ContractVerification(true)]
		public static int GetDeviceSoftwareVersion(int unitID)
		{
			#region Contract

			Contract.Requires(unitID > 0);

			#endregion



			using (PackagesDataContext db = CreateDataContext())
			{
				// Matching is on the string form of the unit ID, for example 42 matches "42". A
				// value stored with leading zeros would not match.
				Device device = db.Devices.SingleOrDefault(d => d.ID == unitID.ToString());
				
				if (device == null)
				{
					throw new NonexistentDeviceException(unitID);
				}

				int? value = device.SoftwareVersion;
				
				if (!value.HasValue)
				{
					throw new MissingFirmwareVersionsException(unitID);
				}

				#region Return

				Contract.Ensures(Contract.Result<int>() > 0);


				#endregion
				return value.Value;
			}
		} // GetDeviceSoftwareVersion(int)

		/// <summary>
		/// Creates "Distribute Package" tasks for a list of devices.
		/// </summary>
		/// <param name="packageVersion">The version of the package to distribute.</param>
		/// <param name="unitIDs">The unit IDs of the devices to distribute the package to.</param>
		/// <param name="isV5">True if the devices are V5 devices.</param>
		/// <returns>If tasks were successfully created for all of the specified devices, then an array of task tokens; otherwise an empty array.</returns>
		/// <exception cref="NonexistentDeviceException">Thrown when one or more of the specified unit IDs are invalid.</exception>
		[ContractVerification(true)]
		public static TaskToken[] CreateSoftwareUpgradeTasks(int packageVersion, int[] unitIDs, bool isV5)
		{
			#region Contract

			Contract.Requires(packageVersion > 0);
			Contract.Requires(unitIDs != null);
			Contract.Requires(unitIDs.All(unitID => unitID > 0));

			#endregion


			#region Distribute Package tasks

			BulkInsertManager<UplinkTasksRow> bulkTasksManager = new BulkInsertManager<UplinkTasksRow>(new UplinkTasksDataTable());

			// Each unit gets its own new task GUID, and the returned tokens pair unit and task.
			// Duplicate unit IDs produce duplicate tasks.
			TaskToken[] value = unitIDs.Select(unitID => new TaskToken(unitID, Guid.NewGuid()))
			                    .ToArray();
			foreach (var task in value)
			{
				var row = bulkTasksManager.NewRow();
				row.UnitId = task.UnitID;
				row.Status = (short)TaskStatus.Unprocessed;
				// The payload is the package version as the platform's native-endian 4-byte
				// integer. Example: on little-endian, version 7 becomes 07 00 00 00.
				row.Data = BitConverter.GetBytes(packageVersion);
				// This uses local time, while package timestamps in this class use UTC.
				row.StatusChangeTime = DateTime.Now;
				row.TaskId = task.TaskID;
				// The task type decides which distribution path the device goes through. The
				// caller's isV5 flag is trusted, not checked against the package.
				row.TaskType = isV5 ? (short)TaskType.DistributeV5Package : (short)TaskType.DistributeV3V4Package;
				row.TotalPackets = 0;
				row.PacketsCompleted = 0;
				row.RetryCounter = 0;
				row.RetryDelayed = false;
				bulkTasksManager.AddDataRow(row);
			} // foreach (var task in value)

			// All rows are written in one bulk operation after the loop, so no task is created
			// until every row has been built.
			bulkTasksManager.WriteToDb();

			#endregion

			return value;
		} // CreateSoftwareUpgradeTasks(int, int[], bool)

		#endregion

		#region Misc

		/// <summary>
		/// Gets the specified devices from the database.
		/// </summary>
		/// <param name="unitIDs">The unit IDs of the devices to get. Cannot be null or empty.</param>
		/// <returns>An array of the populated Device objects.</returns>
		/// <remarks>This method does a read on the database.</remarks>
		/// <exception cref="NonexistentDeviceException">Thrown when one or more of the specified unit IDs do not exist in the database.</exception>
		[Pure]
		[ContractVerification(true)]
		public static Device[] GetDevices(int[] unitIDs)
		{
			#region Contract

			Contract.Requires(unitIDs != null);
			Contract.Requires(unitIDs.Length > 0);
			Contract.Requires(unitIDs.All(unitID => unitID > 0));

			#endregion


			int[] deviceIDs;
			Device[] value;
			using (PackagesDataContext db = CreateDataContext())
			{
				// Get rid of any duplicates
				deviceIDs = unitIDs.Distinct()
				                   .ToArray();

				// Get the devices from the database
				value = deviceIDs.DoInChunks(chunkIDs => db.Devices
				                                         .Where(d => chunkIDs.Select(id => id.ToString()).Contains(d.ID)),
				                           1000)
				               .ToArray();

				// Verify all devices exist
				if (deviceIDs.Length != value.Length)
				{
					throw new NonexistentDeviceException(deviceIDs.Except(value.Select(device => device.ID).ToInts()));
				}
			}


			#region Return

			Contract.Ensures(Contract.Result<Device[]>() != null);
			Contract.Ensures(Contract.Result<Device[]>().Length > 0);

			#endregion
			return value;
		} // GetDevices(int[])

		/// <summary>
		/// Finds what devices in a list do not exist in the database.
		/// </summary>
		/// <param name="unitIDs">The unit IDs of the devices to reconcile against the database. Cannot be null or empty.</param>
		/// <returns>An array of the unit IDs of devices that do not exist in the database. May be empty if all of the devices in the list exist in the database.</returns>
		/// <remarks>This method does a read on the database.</remarks>
		/// <exception cref="System.ArgumentException">Thrown when one or more elements in <paramref name="unitIDs"/> are invalid.</exception>
		[Pure]
		[ContractVerification(true)]
		public static int[] GetNonexistentDeviceIDs(int[] unitIDs)
		{
			#region Contract

			Contract.Requires<ArgumentException>(unitIDs != null, "You must send at least one unit");
			Contract.Requires<ArgumentException>(unitIDs.Length > 0, "Units array must contain at least one unit id");
			Contract.Requires<ArgumentException>(unitIDs.All(unitID => unitID > 0), "Unit id must be greater than zero");

			#endregion


			int[] deviceIDs;
			int[] value;
			using (PackagesDataContext db = CreateDataContext())
			{
				// Get rid of any duplicates
				deviceIDs = unitIDs.Distinct()
				                   .ToArray();
				
				var v = deviceIDs.DoInChunks(chunkIDs => from d in db.Devices
				                                         where chunkIDs.Select(id => id.ToString()).Contains(d.ID)
				                                         select d.ID,
				                             1000)
				                 .ToInts();


				// Determine which devices don't exist in the database (Hint p48; Hint p68)
				value = deviceIDs.Except(v)
				                 .ToArray();
			}

			#region Return

			Contract.Ensures(Contract.Result<int[]>() != null);

			#endregion
			return value;
		} // GetNonexistentDeviceIDs(int[])

		/// <summary>
		/// Gets the V5 hex or CRC file from a specified V5 package.
		/// </summary>
		/// <param name="packageVersion">The version of the V5 package the request the file from.</param>
		/// <param name="hex">True to select the HEX file, false to select the CRC file.</param>
		/// <returns>The byte contents of the requested file.</returns>
		/// <remarks>This method does a read on the database.</remarks>
		/// <exception cref="NonexistentPackageVersionException">Thrown when the specified package version is invalid.</exception>
		/// <exception cref="PackageDoesNotContainRequestedModuleException">Thrown when the specified package is not a V5 package or the package does not contain the requested file.</exception>
		[Pure]
		[ContractVerification(true)]
		public static byte[] GetV5FirmwareFile(int packageVersion, bool hex)
		{
			using (PackagesDataContext db = CreateDataContext())
			{
				// Load up the avaialble options
				db.LoadOptions = GetLoadOptions(true);

				// Get the package now that we've got the options set up
				Package package = GetByVersion(packageVersion, db);

				// Find the module (HEX or CRC)
				if (package.SupportedDeviceVersionIDs.Count != 1 || package.SupportedDeviceVersionIDs.Single() != V5DeviceVersionID)
				{
					throw new PackageDoesNotContainRequestedModuleException();
				}
				// SingleOrDefault throws InvalidOperationException if two modules share the
				// extension. VerifyV5Package on registration allows at most one of each.
				PackageModule module = package.Modules.Where(m => m.FileName.ToLower().EndsWith(hex ? ".hex" : ".crc"))
				                              .SingleOrDefault();

				// Verify we got something
				if (module == null)
				{
					throw new PackageDoesNotContainRequestedModuleException();
				}

				// We got something, so fill it with data
				module.LoadFileContent();

				return module.Content;
			}
		} // GetV5FirmwareFile(int, bool)

		#endregion

		#endregion



		#region Functions and subs

		#region Load options

		/// <summary>
		/// Gets the profile to use for loading the object tree.
		/// </summary>
		/// <param name="loadModules">True to load all modules for a package and their file contents, false just load modules without the file contents.</param>
		/// <returns>The DataLoadOptions object containing the load option inclusions.</returns>
		[Pure]
		private static DataLoadOptions GetLoadOptions(bool loadModules = true)
		{
			// Get the requisites needed for most of this class's methods
			DataLoadOptions dlo = new DataLoadOptions();
			// Supported device versions are always eager-loaded, because most callers read
			// SupportedDeviceVersionIDs after the context closes.
			dlo.LoadWith<Package>(p => p.SupportedDeviceVersions);
			if (loadModules)
			{
				dlo.LoadWith<Package>(p => p.Modules);
			}

		    #region Return

            Contract.Ensures(Contract.Result<DataLoadOptions>() != null);

            #endregion
            return dlo;
		} // GetLoadOptions(bool)
		
		#endregion



		#region Database access

		/// <summary>
		/// Creates the object to access the database.
		/// </summary>
		/// <returns>The PackagesDataContext instance.</returns>
		[Pure]
        private static PackagesDataContext CreateDataContext()
		{
			#region Return

            Contract.Ensures(Contract.Result<PackagesDataContext>() != null);

			#endregion

            // Each call opens a new context on the "CoreDB" configured connection, and callers
            // dispose it with using.
            return new PackagesDataContext(DatabaseFactory.CreateDatabase("CoreDB").ConnectionString);
        } // CreateDataContext()

		/// <summary>
		/// Gets a device version by ID from the database.
		/// </summary>
		/// <param name="id">The ID of the device version.</param>
		/// <param name="db">The PackagesDataContext instance.</param>
		/// <returns>The DeviceVersion object corresponding to the device version to get.</returns>
		[Pure]
		private static DeviceVersion GetDeviceVersion(int id, PackagesDataContext db)
		{
			#region Contract

			Contract.Requires(db != null);

			#endregion

			DeviceVersion value;
			try
			{
                // Single throws InvalidOperationException when no row matches. That is wrapped as
                // the domain exception.
                value = db.DeviceVersions.Single(dv => dv.DeviceVersionID == id);
			}
			catch (InvalidOperationException ex)
			{
				throw new NonexistentDeviceVersionIDException(ex);
			}

		    #region Return

            Contract.Ensures(Contract.Result<DeviceVersion>() != null);
			
			return value;

            #endregion
		} // GetDeviceVersion(int, PackagesDataContext)

		/// <summary>
		/// Gets a package by version from the database.
		/// </summary>
		/// <param name="version">The version of the package.</param>
		/// <param name="db">The PackagesDataContext instance.</param>
		/// <returns>The Package object corresponding to the package to get.</returns>
		[Pure]
		[ContractVerification(true)]
		private static Package GetByVersion(int version, PackagesDataContext db)
		{
			#region Contract

			Contract.Requires(db != null);

			#endregion



			// Versions are expected to be unique. A duplicate version would make SingleOrDefault
			// throw InvalidOperationException, which is not wrapped.
			Package package = db.Packages.SingleOrDefault(p => p.Version == version);
			
			if (package == null)
			{
				throw new NonexistentPackageVersionException();
			}

			#region Return

			Contract.Ensures(Contract.Result<Package>() != null);

			return package;

			#endregion
		} // GetByVersion(int, PackagesDataContext)

		#endregion



		/// <summary>
		/// Throws the appropriate exception from a SQL exception.
		/// </summary>
		/// <param name="ex">The exception.</param>
		/// <remarks>You should embed this check in an if statement if you wish to definitively not return from the completion of the method: "if (ex.Number == ...) ThrowAppropriateException(ex);"</remarks>
		/// <exception cref="NonexistentDeviceVersionIDException">Thrown when a registration attempt fails due to a nonexistent device version.</exception>
		/// <exception cref="NonexistentAvailabilityTypeIDException">Thrown when a registration attempt fails due to a nonexistent availability type.</exception>
		/// <exception cref="UnknownDatabaseException">Thrown when the exception is of an unknown type.</exception>
		[Pure]
		private static void ThrowAppropriateException(SqlException ex)
		{
			#region Contract

			Contract.Requires(ex != null);

			#endregion



			// 547 is the SQL Server error number for a constraint conflict, which includes foreign
			// key violations. The constraint name in the message is matched by column name, so
			// renaming the constraint or the column changes which exception callers get. Anything
			// else, including a 547 naming neither column, ends up as UnknownDatabaseException.
			if (ex.Number == 547)
			{
				// Foreign key violation
				if (ex.Message.Contains("DeviceVersionID"))
				{
					throw new NonexistentDeviceVersionIDException(ex);
				}

				if (ex.Message.Contains("AvailabilityTypeID"))
				{
					throw new NonexistentAvailabilityTypeIDException(ex);
				}
			}
			
			// This method never returns normally. Every path throws, so the code after a call to
			// it in a catch block is never reached.
			throw new UnknownDatabaseException(ex);
		} // ThrowAppropriateException(SqlException)

		/// <summary>
		/// Verifies the restrictions on V5 packages against the specified package declaration.
		/// </summary>
		/// <param name="supportedDeviceVersions">The supported device versions.</param>
		/// <param name="modules">The modules.</param>
		/// <exception cref="V5PackageMustBeOnlyV5Exception">Thrown when the package specifies a V5 device version in <paramref name="supportedDeviceVersions"/> but also specifies other device versions.</exception>
		/// <exception cref="V5PackageMustContainHexCrcOrBoth">Thrown when the package specifies a V5 device version in <paramref name="supportedDeviceVersions"/> but does not contain either a HEX or CRC file, or both.</exception>
		[Pure]
		[ContractVerification(true)]
		private static void VerifyV5Package(DeviceVersion[] supportedDeviceVersions, PackageModule[] modules)
		{
			#region Contract

			Contract.Requires(supportedDeviceVersions != null);
			Contract.Requires(modules != null);

			#endregion

			// Verify more than a single device version
			if (supportedDeviceVersions.Length > 1)
			{
				throw new V5PackageMustBeOnlyV5Exception();
			}
			
			// Verify the modules list
			if (modules.Length > 2 || modules.Length < 1)
			{
				throw new V5PackageMustContainHexCrcOrBoth();
			}
			
			// Find out what kind of modules we've got
			bool packageHasHex = modules.Any(m => m.FileName.ToLower().EndsWith(".hex"));
			bool packageHasCrc = modules.Any(m => m.FileName.ToLower().EndsWith(".crc"));

			// This is a non-optimized check of these conditions
			if (!(modules.Length == 2 && packageHasHex && packageHasCrc) && !(modules.Length == 1 && (packageHasHex || packageHasCrc)))
			{
				throw new V5PackageMustContainHexCrcOrBoth();
			} // if (!(modules.Length == 2 && packageHasHex && packageHasCrc) && !(modules.Length == 1 && (packageHasHex || packageHasCrc)))
		} // VerifyV5Package(DeviceVersion[], PackageModule[])

		#endregion
	} // Packages class
} // MelnoLia.Dal namespace
