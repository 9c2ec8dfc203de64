using Installer.Core.Models;
using Installer.Core.Models.InfFileApiModels;

namespace Installer.Core.Services.DeviceInfFileMatcher.CompatibilityValidator;

/// <summary>
/// Finds the models entry of an INF file that lists one of a device's hardware ids.
/// </summary>
public class CompatibilityValidationManager : ICompatibilityValidationManager
{
    private const string ManufacturerSectionName = "Manufacturer";

    public ModelsEntry? MatchingModelsEntryForDevice(Device device, InfFile infFile)
    {
        InfFileInfoSet infFileInfoSet = infFile.InfFileInfoSet;

        // A manufacturer line such as "%Mfg% = Models, NTamd64.10.0" names the sections "Models"
        // and "Models.NTamd64.10.0".
        List<InfLine> modelsLines = infFileInfoSet.GetSectionLines(ManufacturerSectionName)
                                                  .SelectMany(line => line.Fields.Skip(1).Select(decoration => $"{line.Fields[0]}.{decoration}").Prepend(line.Fields[0]))
                                                  .SelectMany(infFileInfoSet.GetSectionLines)
                                                  .ToList();

        // Models lines are "description = InstallSection, HardwareId[, CompatibleId...]"; the
        // device's most specific id wins over the order of the lines.
        foreach (string hardwareId in device.HardwareIds) {
            InfLine? modelsLine = modelsLines.FirstOrDefault(line => line.Fields.Skip(1).Contains(hardwareId, StringComparer.OrdinalIgnoreCase));
            if (modelsLine != null) {
                return new ModelsEntry(modelsLine.Fields[0]);
            }
        }

        return null;
    }
}
