/*
 * Collects the AddReg registry entries that apply to one device from its INF file.
 * ReadAddRegistryKeysForDevice asks the compatibility validation manager for the models entry that
 * matches the device. It uses that entry's install section name to build the main DDInstall
 * section and its .HW companion through DDInstallFactory. Every AddReg entry of both sections
 * becomes a RegistryKeyBundle tagged with its section type. Results accumulate in one list field
 * that each call clears first, so one instance serves one call at a time.
 */
using Installer.Core.Models;
using Installer.Core.Models.Enums;
using Installer.Core.Models.InfFileApiModels.Sections.DDInstall;
using Installer.Core.Models.InfFileApiModels.Sections.DDInstall.Factory;
using Installer.Core.Services.DeviceInfFileMatcher.CompatibilityValidator;
using Installer.Core.Utilities.Logging;

namespace Installer.Core.Services.RegistryKeysServices;

public class InfFileRegistryKeyReader : IInfFileRegistryKeyReader
{
    private readonly ICompatibilityValidationManager _compatibilityValidationManager;
    /// <summary>
    /// Shared result buffer: ReadAddRegistryKeysForDevice returns this same list, so a later call
    /// on the same instance clears and refills the list an earlier caller received.
    /// </summary>
    private readonly List<RegistryKeyBundle> _readRegistryKeyBundles = new List<RegistryKeyBundle>();

    public InfFileRegistryKeyReader(ICompatibilityValidationManager compatibilityValidationManager)
    {
        _compatibilityValidationManager = compatibilityValidationManager ?? throw new ArgumentNullException(nameof(compatibilityValidationManager));
    }

    public IEnumerable<RegistryKeyBundle> ReadAddRegistryKeysForDevice(DriverDataBundle driverDataBundle)
    {
        try {
            if (driverDataBundle == null) {
                throw new ArgumentNullException(nameof(driverDataBundle));
            }

            _readRegistryKeyBundles.Clear();

            string mainDdInstallSectionName = GetMatchingModelsSectionNameForDevice(driverDataBundle);

            DDInstallSection mainDdInstallSection = GetMainDdInstallSection(driverDataBundle, mainDdInstallSectionName);
            AddMainDdInstallSectionRegistryEntries(mainDdInstallSection);

            // The hardware section is read after the main one, so main entries always precede HW
            // entries in the returned list.
            DDInstallHwSection hwDdInstallSection = GetHardwareDdInstallSection(driverDataBundle, mainDdInstallSectionName);
            AddHardwareDdInstallSectionRegistryEntries(hwDdInstallSection);

            return _readRegistryKeyBundles;
        }
        catch (Exception exception) {
            // Reached on any failure, including a null bundle or a section of the wrong kind; the
            // failure is logged and the caller gets a new empty list, so "no AddReg entries" and
            // "read failed" look the same, while entries already added stay in the field.
            string infFilePath = driverDataBundle?.InfFile.InfFilePath ?? "NULL";
            string deviceName = driverDataBundle?.Device?.DisplayName ?? "NULL";
            Logger.Exception(exception, $"Something went wrong while reading AddRegistry keys for device. Device Name = \"{deviceName}\". InfFilePath = \"{infFilePath}\".");
        }

        return new List<RegistryKeyBundle>();
    }

    private static DDInstallSection GetMainDdInstallSection(DriverDataBundle driverDataBundle, string mainDdInstallSectionName)
    {
        DDInstallFactory ddInstallFactory = new DDInstallFactory(driverDataBundle.InfFile.InfFileInfoSet);
        // Any result that is not a DDInstallSection, null included, becomes an exception that ends
        // in the caller's catch and an empty result.
        if (ddInstallFactory.CreateDDInstallSection(mainDdInstallSectionName) is not DDInstallSection mainDdInstallSection) {
            throw new InvalidOperationException("Created section is not main DDInstall section.");
        }

        return mainDdInstallSection;
    }

    private static DDInstallHwSection GetHardwareDdInstallSection(DriverDataBundle driverDataBundle, string mainDdInstallSectionName)
    {
        DDInstallFactory ddInstallFactory = new DDInstallFactory(driverDataBundle.InfFile.InfFileInfoSet);
        // Example: an install section named "Foo_Install" gives "Foo_Install.HW", since the enum
        // value interpolates as its member name.
        string hwDdInstallSectionName = $"{mainDdInstallSectionName}.{DDInstallSectionType.HW}";
        if (ddInstallFactory.CreateDDInstallSection(hwDdInstallSectionName) is not DDInstallHwSection hwDdInstallSection) {
            throw new InvalidOperationException("Created section is not main hardware DDInstall section.");
        }

        return hwDdInstallSection;
    }

    private string GetMatchingModelsSectionNameForDevice(DriverDataBundle driverDataBundle)
    {
        // A null device, or no matching models entry, yields an empty section name rather than an
        // exception.
        if (driverDataBundle?.Device == null) {
            return string.Empty;
        }

        return _compatibilityValidationManager
               .MatchingModelsEntryForDevice(driverDataBundle.Device, driverDataBundle.InfFile)?.InstallSectionName
               ?? string.Empty;
    }

    private void AddMainDdInstallSectionRegistryEntries(DDInstallSection mainDdInstallSection)
    {
        // Flattens three levels, from directives to registry sections to entries, and makes one
        // Main-tagged bundle per entry in directive, then section, then entry order.
        var registryKeyBundles = mainDdInstallSection.AddRegDirectives
                                                     .SelectMany(dir => dir.AddRegistrySections.SelectMany(sec => sec.AddRegistryEntries))
                                                     .Select(ent => new RegistryKeyBundle(ent, DDInstallSectionType.Main))
                                                     .ToList();
        _readRegistryKeyBundles.AddRange(registryKeyBundles);
    }

    private void AddHardwareDdInstallSectionRegistryEntries(DDInstallHwSection hwDdInstallSection)
    {
        var registryKeyBundles = hwDdInstallSection.AddRegDirectives
                                                   .SelectMany(dir => dir.AddRegistrySections.SelectMany(sec => sec.AddRegistryEntries))
                                                   .Select(ent => new RegistryKeyBundle(ent, DDInstallSectionType.HW))
                                                   .ToList();
        _readRegistryKeyBundles.AddRange(registryKeyBundles);
    }
}
