/*
 * Picks the section class by name: a name ending in ".HW", in any case, gives a DDInstallHwSection
 * and any other name a plain DDInstallSection. Both read from the INF contents the factory holds.
 */
using Installer.Core.Models.Enums;

namespace Installer.Core.Models.InfFileApiModels.Sections.DDInstall.Factory;

public class DDInstallFactory
{
    private static readonly string HwSectionSuffix = $".{DDInstallSectionType.HW}";

    private readonly InfFileInfoSet _infFileInfoSet;

    public DDInstallFactory(InfFileInfoSet infFileInfoSet)
    {
        _infFileInfoSet = infFileInfoSet;
    }

    public DDInstallSection CreateDDInstallSection(string sectionName)
    {
        if (sectionName.EndsWith(HwSectionSuffix, StringComparison.OrdinalIgnoreCase)) {
            return new DDInstallHwSection(_infFileInfoSet, sectionName);
        }

        return new DDInstallSection(_infFileInfoSet, sectionName);
    }
}
