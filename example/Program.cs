/*
 * Reads the AddReg registry entries that an INF file applies for one hardware id and prints each
 * with its section type, then prints the boot mode, Smart App Control status and current display
 * mode. The log file is prepared and secured before any of this, so later Logger calls write to
 * it.
 */
using Installer.Core.Models;
using Installer.Core.Services.DeviceInfFileMatcher.CompatibilityValidator;
using Installer.Core.Services.RegistryKeysServices;
using Installer.Core.Services.Security.FileSystemAccessSecurityServices;
using Installer.Core.Services.Security.LoggerSecurityService;
using Installer.Core.Utilities.Logging;
using Installer.Core.WindowsApi.User32Api;
using Installer.Core.WindowsApi.WldpApi;

// Fewer than three arguments prints the usage line and exits with code 1.
if (args.Length < 3) {
    Console.WriteLine("Usage: Example <INF file> <hardware id> <log file>");
    return 1;
}

string infFilePath = args[0];
string hardwareId = args[1];
// The path is made absolute once, so Logger and SecureFiles are given the same full path.
string logFilePath = Path.GetFullPath(args[2]);

Logger.Prepare(logFilePath);
var directoryAccessSecurityService = new DirectoryAccessSecurityService();
// Nothing calls IProcessWrappers, so none is handed in.
var loggerSecurityService = new LoggerSecurityService(new FileAccessSecurityService(), directoryAccessSecurityService, new SecuredDirectoryCreator(directoryAccessSecurityService), null!);
loggerSecurityService.SecureFiles(new[] { logFilePath });

var registryKeyReader = new InfFileRegistryKeyReader(new CompatibilityValidationManager());
// The hardware id serves as both the display name and the only id, so matching tries just that one
// id.
var driverDataBundle = new DriverDataBundle(new InfFile(infFilePath), new Device(hardwareId, new[] { hardwareId }));
foreach (RegistryKeyBundle registryKeyBundle in registryKeyReader.ReadAddRegistryKeysForDevice(driverDataBundle)) {
    var entry = registryKeyBundle.AddRegistryEntry;
    Console.WriteLine($"{registryKeyBundle.SectionType}: {entry.RegistryRoot}, {entry.SubKey}, {entry.ValueName}, {entry.Flags}, {string.Join(", ", entry.Value)}");
}

Console.WriteLine($"Boot mode: {User32.GetSystemBootMode()}");
// GetSACStatus returns null when the policy query fails, which prints as "unknown".
Console.WriteLine($"Smart App Control: {WldpApi.GetSACStatus()?.ToString() ?? "unknown"}");
var displayMode = new User32.DEVMODE1();
// A null device name with EnumCurrentSettings reads the mode in use now; nothing is printed when
// the call returns false.
if (User32.SafeEnumDisplaySettings(null!, User32.EnumCurrentSettings, ref displayMode)) {
    Console.WriteLine($"Display: {displayMode.dmPelsWidth}x{displayMode.dmPelsHeight}, {displayMode.dmBitsPerPel} bits, {displayMode.dmDisplayFrequency} Hz");
}

// Reaching the end exits with code 0.
return 0;
