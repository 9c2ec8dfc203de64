/*
 * Finds the models entry of an INF file that lists one of a device's hardware ids, or null.
 */
using Installer.Core.Models;
using Installer.Core.Models.InfFileApiModels;

namespace Installer.Core.Services.DeviceInfFileMatcher.CompatibilityValidator;

public interface ICompatibilityValidationManager
{
    ModelsEntry? MatchingModelsEntryForDevice(Device device, InfFile infFile);
}
