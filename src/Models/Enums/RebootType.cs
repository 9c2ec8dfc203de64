/*
 * Whether a result asks for no reboot or a final reboot, as a display depth change does.
 */
namespace Installer.Core.Models.Enums;

public enum RebootType
{
    NoReboot,
    FinalReboot
}
