/*
 * Manages firmware packages: it checks whether a package can upgrade a device version, creates V5
 * packages as database records and V6 packages as a repository folder of module files plus a
 * fileList.txt manifest, and sends upgrade tasks to units. Most members state preconditions with
 * Code Contracts and then forward to the Packages data layer. A V6 package is built in a fixed
 * order: folder, manifest writer, then each module file with its manifest line, an optional reset
 * line, closing the manifest, and finally registration. Any failure along the way deletes the
 * folder and rethrows. FileList keeps the state that enforces the manifest's line order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using SOLRINEX.Framework.Logging;
using SOLRINEX.Framework.Protocol.App.Messages.General;
using SOLRINEX.Framework.Protocol.App.Messages.Unit.Tasks;
using MelnoLia.BLL.Exceptions.Package;
using MelnoLia.Common;
using MelnoLia.Common.Contracts;
using MelnoLia.Common.Entities;
using MelnoLia.Common.Entities.Packages;
using MelnoLia.Dal;

namespace MelnoLia.BLL
{
	public static class PackageOperations
	{
		/// <summary>
		/// Writes the package manifest: one "+" line per module, then at most one "reset" line,
		/// which is only allowed after at least one module line. A null writer marks the instance
		/// as disposed.
		/// </summary>
		public class FileList : IDisposable
		{
			private StreamWriter FileListWriter { get; set; }
			/// <summary>
			/// Once set, no further module lines or reset line may be written.
			/// </summary>
			private bool RestartTimeoutWritten { get; set; }
			/// <summary>
			/// Set by the first successful module line; a reset line needs it to be true.
			/// </summary>
			private bool FileEntryWritten { get; set; }
			private MD5 MD5 { get; set; }

			/// <summary>
			/// Private, so instances come only from Create, which opens the writer first.
			/// </summary>
			private FileList(StreamWriter fileListWriter)
			{
				Contract.Requires(fileListWriter != null);

				this.FileListWriter = fileListWriter;
				this.MD5 = MD5.Create();
			}

			/// <summary>
			/// File.CreateText overwrites an existing fileList.txt in the folder, and any I/O error
			/// is rethrown wrapped in FileListCreationFailedException.
			/// </summary>
			internal static FileList Create(string packageFolderPath)
			{
				try
				{
					var fileListPath = Path.Combine(packageFolderPath, "fileList.txt");
					var fileListWriter = File.CreateText(fileListPath);
					Logger.LogInfo("PackageOperations.FileList.Create(): Successfully created file list at " + fileListPath);
					return new FileList(fileListWriter);
				}
				catch (Exception e)
				{
					throw new FileListCreationFailedException(e);
				}
			}

			/// <summary>
			/// Appends "+ fileName devicePath md5", which is why both names must be free of
			/// whitespace: the fields are separated by single spaces.
			/// </summary>
			public void WriteModule(string fileName, string devicePath, byte[] content)
			{
				Contract.Requires(!String.IsNullOrEmpty(fileName) && !fileName.ContainsWhitespace());
				Contract.Requires(!String.IsNullOrEmpty(devicePath) && !devicePath.ContainsWhitespace());
				Contract.Requires(content != null && content.Length > 0);

				if (FileListWriter == null) throw new ObjectDisposedException("FileList");
				if (RestartTimeoutWritten) throw new InvalidOperationException("You cannot write module entries after writing the restart timeout.");

				try
				{
					var md5Hash = MD5.ComputeHash(content);
					// Each byte becomes two lowercase hex digits, so the 16-byte hash gives a
					// 32-character string, e.g. bytes 0x0A 0xFF start "0aff".
					var md5HashString = String.Concat(md5Hash.Select(b => b.ToString("x2")));
					FileListWriter.WriteLine("+ {0} {1} {2}", fileName, devicePath, md5HashString);
					FileEntryWritten = true;
				}
				catch (Exception e)
				{
					throw new FileListWriteFailedException(e);
				}
			}

			/// <summary>
			/// A timeout of 30 produces the line "reset 30"; calling this twice, or before any
			/// module line, throws InvalidOperationException.
			/// </summary>
			public void WriteRestartTimeout(int restartTimout)
			{
				Contract.Requires(restartTimout >= 0);

				if (FileListWriter == null) throw new ObjectDisposedException("FileList");
				if (RestartTimeoutWritten) throw new InvalidOperationException("Restart timeout has already been written.");
				if (!FileEntryWritten) throw new InvalidOperationException("Cannot write restart timeout - no file entries have been written.");

				try
				{
					FileListWriter.WriteLine("reset " + restartTimout);
					RestartTimeoutWritten = true;
				}
				catch (Exception e)
				{
					throw new FileListWriteFailedException(e);
				}
			}

			/// <summary>
			/// Safe to call repeatedly: the first call closes the writer and hash object and nulls
			/// the writer, so later calls return at once and other members throw
			/// ObjectDisposedException.
			/// </summary>
			public void Dispose()
			{
				if (FileListWriter == null) return;

				FileListWriter.Dispose();
				MD5.Dispose();
				FileListWriter = null;
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Throws a specific exception for the first failed rule, checked in this order: retired
		/// package, unsupported device version, retired device version, missing hex/CRC module.
		/// </summary>
		[Pure]
		public static void EnsureValidForSoftwareUpgrade(int packageVersion, int deviceVersion, bool hexNeeded, bool crcNeeded)
		{
			Contract.Requires(packageVersion > 0);
			Contract.Requires(deviceVersion > 0);
			// Device version 500 must ask for a hex or CRC module; device version 600 must ask for
			// neither.
			Contract.Requires((deviceVersion == 500 && (hexNeeded || crcNeeded))
			                  || (deviceVersion == 600 && !hexNeeded && !crcNeeded));

			Package package = Packages.GetByVersion(packageVersion, true);
			if (package.Retired) throw new CannotUpgradeRetiredPackageException();
			// Rejects a package whose supported device version list is empty or lacks the
			// requested version.
			if (!package.SupportedDeviceVersionIDs.Any() || !package.SupportedDeviceVersionIDs.Contains(deviceVersion)) throw new DeviceVersionNotSupportedByPackageException();
			if (Packages.IsDeviceVersionRetired(deviceVersion)) throw new CannotUpgradeRetiredDeviceVersionException();
			// For example, hexNeeded with a package lacking a hex module fails even if a CRC
			// module is present.
			if ((hexNeeded && !package.ContainsHexModule) || (crcNeeded && !package.ContainsCrcModule)) throw new DeviceSoftwareVersionNotSupportedByPackageException();
		}

		[Pure]
		public static bool Exists(int version)
		{
			return Packages.Exists(version);
		}

		/// <summary>
		/// Records the package in the database only; no folder or files are written here.
		/// </summary>
		public static void CreateV5Package(int version, string description, int availabilityTypeID,
			PackageModule[] modules)
		{
			Contract.Requires(availabilityTypeID > 0);
			Contract.Requires(modules != null && modules.Length > 0);
			Contract.Requires(description != null && description.Length <= 1000);
			Contract.Requires(modules.All(m => m.FileName != null && m.FileName.All(c => !char.IsWhiteSpace(c)) && m.FileName.Length <= 256));

			// V5 packages have no restart timeout and always support device version 500 alone.
			Packages.RegisterNew(version, description, availabilityTypeID, null, new[] {500}, modules);
		}

		/// <summary>
		/// Writes the module files and manifest to disk first and registers in the database last,
		/// so a failed registration also removes the folder.
		/// </summary>
		public static void CreateV6Package(int version, string description, int availabilityTypeID,
			int[] supportedDeviceVersionIDs, int? restartTimeout, PackageModule[] modules, string repositoryPath)
		{
			Contract.Requires(availabilityTypeID > 0);
			Contract.Requires(restartTimeout == null || restartTimeout.Value >= 0);
			Contract.Requires(supportedDeviceVersionIDs != null && supportedDeviceVersionIDs.Any() && supportedDeviceVersionIDs.All(v => v > 0));
			Contract.Requires(modules != null && modules.Length > 0);
			Contract.Requires(description != null && description.Length <= 1000);
			// A module may not be named filelist.txt in any letter case, which stops it from
			// overwriting the manifest written into the same folder.
			Contract.Requires(
				modules.All(
					m =>
						m.FileName.ToLower() != "filelist.txt" && m.Version > 0 && !string.IsNullOrWhiteSpace(m.Name) &&
						m.Name.Length <= 100 && m.DevicePath != null && m.DevicePath.All(c => !char.IsWhiteSpace(c)) &&
						m.DevicePath.Length <= 256 && m.FileName != null &&
						m.FileName.All(c => !char.IsWhiteSpace(c)) && m.FileName.Length <= 256));
			
			// Stays null if CreateFolder throws, so an already existing folder is never deleted by
			// the rollback.
			string packageFolderPath = null;

			try
			{
				packageFolderPath = CreateFolder(repositoryPath, version);
				// The using block closes the manifest before registration, so the file is complete
				// on disk when the database row is added.
				using (FileList fileList = CreateFileList(packageFolderPath))
				{
					foreach (var module in modules)
					{
						// The path is checked to stay inside the package folder before the bytes
						// are written, and the file is saved before its manifest line.
						SaveModule(GetModuleFilePath(packageFolderPath, module.FileName), module.Content);
						fileList.WriteModule(module.FileName, module.DevicePath, module.Content);
					}
					if (restartTimeout != null) fileList.WriteRestartTimeout(restartTimeout.Value);
				}

				Packages.RegisterNew(version, description, availabilityTypeID, restartTimeout, supportedDeviceVersionIDs, modules);
			}
			catch
			{
				// Cleanup is best effort; the original exception is rethrown unchanged.
				if (packageFolderPath != null) TryDeleteFolder(packageFolderPath);
				throw;
			}
		}

		/// <summary>
		/// Resolves both paths to absolute form and requires the file to lie under the folder, so a
		/// name such as "../0008/x" is rejected with ArgumentException.
		/// </summary>
		private static string GetModuleFilePath(string packageFolderPath, string fileName)
		{
			var filePath = Path.Combine(packageFolderPath, fileName);
			// The trailing separator keeps a sibling folder such as "…0007x" from matching the
			// prefix "…0007".
			var folderFullPath = Path.GetFullPath(packageFolderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			var fileFullPath = Path.GetFullPath(filePath);
			if (!fileFullPath.StartsWith(folderFullPath, StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException("Module file name must refer to a file inside the package folder: " + fileName, "fileName");
			return filePath;
		}

		public static string CreateFolder(string repositoryPath, int packageVersion)
		{
			Contract.Requires(!string.IsNullOrWhiteSpace(repositoryPath));
			Contract.Requires(packageVersion > 0);
			Contract.Ensures(!string.IsNullOrWhiteSpace(Contract.Result<string>()));

			// The version is zero-padded to four digits: 7 becomes "0007", while 12345 stays
			// "12345".
			var folderPath = Path.Combine(repositoryPath, packageVersion.ToString("0000"));
			// Both checks run before creation, so an existing package folder is reported instead
			// of being reused silently.
			if (!Directory.Exists(repositoryPath)) throw new InvalidRepositoryPathException();
			if (Directory.Exists(folderPath)) throw new PackageFolderAlreadyExistsException();

			try
			{
				DirectoryInfo directoryInfo = Directory.CreateDirectory(folderPath);    // If a specified file or directory exists in the specified path, this method does nothing.
				Logger.LogInfo("MelnoLia.BLL.PackageOperations.CreateFolder(): Successfully created folder " + directoryInfo.FullName);
			}
			catch (Exception e)
			{
				throw new PackageFolderCreationFailedException(e);
			}

			return folderPath;
		}

		/// <summary>
		/// Deletes the folder with all its contents; failures are only logged as warnings, so a
		/// rollback never hides the caller's exception.
		/// </summary>
		public static void TryDeleteFolder(string packageFolderPath)
		{
			try
			{
				Directory.Delete(packageFolderPath, recursive: true);
				Logger.LogInfo("PackageRequests.AddNewPackage(): Successfully deleted folder " + packageFolderPath);
			}
			catch (Exception e)
			{
				Logger.LogWarning("PackageRequests.AddNewPackage(): rollback failed - cannot delete the package folder:\r\n" + e);
			}
		}

		public static FileList CreateFileList(string packageFolderPath)
		{
			Contract.Requires(!string.IsNullOrWhiteSpace(packageFolderPath));
			Contract.Ensures(Contract.Result<FileList>() != null);

			return FileList.Create(packageFolderPath);
		}

		/// <summary>
		/// File.WriteAllBytes replaces any existing file at the path; errors are wrapped in
		/// ModuleFileSavingFailedException with the path.
		/// </summary>
		public static void SaveModule(string repositoryFilePath, byte[] content)
		{
			Contract.Requires(!string.IsNullOrWhiteSpace(repositoryFilePath));
			Contract.Requires(content != null && content.Length > 0);

			try
			{
				File.WriteAllBytes(repositoryFilePath, content);
				Logger.LogInfo("PackageOperations.SaveModule(): Successfully saved module to " + repositoryFilePath);
			}
			catch (Exception e)
			{
				throw new ModuleFileSavingFailedException(repositoryFilePath, e);
			}
		}

		/// <summary>
		/// Changes only database metadata, including the retired flag; module files are left as
		/// they are.
		/// </summary>
		public static void UpdateMetadata(int version, string description, int availabilityTypeID, int[] supportedDeviceVersionIDs, bool isRetired)
		{
			Contract.Requires(version > 0);
			Contract.Requires(availabilityTypeID > 0);
			Contract.Requires(supportedDeviceVersionIDs != null && supportedDeviceVersionIDs.Any() && supportedDeviceVersionIDs.All(v => v > 0));
			Contract.Requires(description != null && description.Length <= 1000);

			Packages.UpdateMetadata(version, description, availabilityTypeID, supportedDeviceVersionIDs, isRetired);
		}

		[Pure]
		public static Package GetLatestGA(int deviceVersionID)
		{
			Contract.Requires(deviceVersionID > 0);

			Package package = Packages.GetLatestGA(deviceVersionID);
			return package;
		}

		/// <summary>
		/// Marks the given package as the latest GA release for one device version in the data
		/// layer.
		/// </summary>
		public static void SetLatestGA(int deviceVersionID, int packageVersion)
		{
			Contract.Requires(deviceVersionID > 0);
			Contract.Requires(packageVersion > 0);

			Packages.SetLatestGA(deviceVersionID, packageVersion);
		}

		[Pure]
		public static Package[] GetList(bool includeRetired)
		{
			Contract.Ensures(Contract.Result<Package[]>() != null);
			Package[] packages = Packages.GetList(includeRetired);

			return packages;
		}

		[Pure]
		public static LookupTables GetLookupTables()
		{
			Contract.Ensures(Contract.Result<LookupTables>() != null);
			Contract.Ensures(Contract.Result<LookupTables>().AvailabilityTypes != null);
			Contract.Ensures(Contract.Result<LookupTables>().DeviceVersions != null);
			LookupTables lookupTables = Packages.GetLookupTables();

			return lookupTables;
		}

		[Pure]
		public static int GetCommonDeviceVersionOfDevices(int[] unitIDs)
		{
			Contract.Requires(unitIDs != null);
			Contract.Requires(unitIDs.Length > 0);
			Contract.Requires(unitIDs.All(unitID => unitID > 0));

			// One entry is expected per distinct device version among the units.
			int[] deviceVersions = Packages.GetDeviceVersionsOfDevices(unitIDs);
			// Units spread over several device versions are rejected; if the data layer returns no
			// versions, Single throws InvalidOperationException.
			if (deviceVersions.Length > 1) throw new CannotPerformOperationOnSeveralDeviceVersionsException();
			int deviceVersionID = deviceVersions.Single();
			return deviceVersionID;
		}

		[Pure]
		public static Device[] GetDevices(int[] unitIDs)
		{
			Contract.Requires(unitIDs != null);
			Contract.Requires(unitIDs.Length > 0);
			Contract.Requires(unitIDs.All(unitID => unitID > 0));
			Contract.Ensures(Contract.Result<Device[]>().Length > 0);

			var devices = Packages.GetDevices(unitIDs);
			return devices;
		}

		[Pure]
		public static int[] GetNonexistentDeviceIDs(int[] unitIDs)
		{
			return Packages.GetNonexistentDeviceIDs(unitIDs);
		}

		[Pure]
		public static byte[] GetV5FirmwareFile(int packageVersion, bool hex)
		{
			Contract.Requires(packageVersion > 0);

			var firmwareFileContent = Packages.GetV5FirmwareFile(packageVersion, hex);
			return firmwareFileContent;
		}

		/// <summary>
		/// taskTokens is enumerated by the preconditions and again when messages are built, so all
		/// tokens go out together in one bulk message.
		/// </summary>
		public static void SendV5SoftwareUpgradeTasksToUplink(int packageVersion, bool isHex, IEnumerable<TaskToken> taskTokens)
		{
			Contract.Requires(packageVersion > 0);
			Contract.Requires(taskTokens.Count() > 0);
			Contract.Requires(taskTokens.All(token => token.UnitID > 0 && token.TaskID != Guid.Empty));

			// Builds one V5 message per token, each carrying the same package version and hex
			// flag.
			var messages = taskTokens.Select(token => new V5SoftwareUpgradeTaskMessage(token.UnitID, token.TaskID, packageVersion, isHex));
			MessageDistributer.DistributeDataMessage(new AppBulkMessage(messages));
		}

		public static void SendV6SoftwareUpgradeTasksToUplink(int packageVersion, IEnumerable<TaskToken> taskTokens)
		{
			Contract.Requires(packageVersion > 0);
			Contract.Requires(taskTokens.Count() > 0);
			Contract.Requires(taskTokens.All(token => token.UnitID > 0 && token.TaskID != Guid.Empty));

			// Same as the V5 path, but the message has no hex flag.
			var messages = taskTokens.Select(token => new V6SoftwareUpgradeTaskMessage(token.UnitID, token.TaskID, packageVersion));
			MessageDistributer.DistributeDataMessage(new AppBulkMessage(messages));
		}

		/// <summary>
		/// isV5 picks the device generation the data layer creates the tasks for; the returned
		/// tokens feed the Send…ToUplink methods.
		/// </summary>
		public static TaskToken[] CreateSoftwareUpgradeTasks(int packageVersion, int[] unitIDs, bool isV5)
		{
			return Packages.CreateSoftwareUpgradeTasks(packageVersion, unitIDs, isV5);
		}

		[Pure]
		public static bool IsHexDevice(int v5DeviceSoftwareVersion)
		{
			// The comparison is strict: 5347 gives true, 5348 and above give false.
			return v5DeviceSoftwareVersion < 5348;
		}
	}
}
