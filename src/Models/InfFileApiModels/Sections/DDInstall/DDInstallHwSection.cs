namespace Installer.Core.Models.InfFileApiModels.Sections.DDInstall;

/// <summary>
/// The "&lt;install section&gt;.HW" section, read like any DDInstall section.
/// </summary>
public class DDInstallHwSection : DDInstallSection
{
    public DDInstallHwSection(InfFileInfoSet infFileInfoSet, string sectionName) : base(infFileInfoSet, sectionName)
    {
    }
}
