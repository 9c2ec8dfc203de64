/*
 * The install section named by the models line that matched a device.
 */
namespace Installer.Core.Models.InfFileApiModels;

public record ModelsEntry(string InstallSectionName);
