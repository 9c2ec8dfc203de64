namespace Installer.Core.Models.Enums;

/// <summary>
/// The first three values are those of GetSystemMetrics(SM_CLEANBOOT).
/// </summary>
public enum BootMode
{
    Normal = 0,
    FailSafe = 1,
    FailSafeWithNetwork = 2,
    Unknown
}
