using System.Runtime.CompilerServices;

// The Dal reads Package.PackageID, Package.SupportedDeviceVersions and SupportedDeviceVersion.DeviceVersion.
[assembly: InternalsVisibleTo("MelnoLia.Dal")]
