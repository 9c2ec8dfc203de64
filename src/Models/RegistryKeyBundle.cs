/*
 * One AddReg entry, tagged with whether it came from the main or the .HW install section.
 */
using Installer.Core.Models.Enums;
using Installer.Core.Models.InfFileApiModels.Sections.AddReg;

namespace Installer.Core.Models;

public record RegistryKeyBundle(AddRegistryEntry AddRegistryEntry, DDInstallSectionType SectionType);
