namespace Installer.Core.Models.Enums;

/// <summary>
/// The name of HW is also the suffix of a hardware DDInstall section, e.g. "Install.HW".
/// </summary>
public enum DDInstallSectionType
{
    Main,
    HW
}
