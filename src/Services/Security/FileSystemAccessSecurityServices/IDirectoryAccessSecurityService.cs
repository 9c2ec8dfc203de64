/*
 * Applies access rules to a directory and reports success.
 */
namespace Installer.Core.Services.Security.FileSystemAccessSecurityServices;

public interface IDirectoryAccessSecurityService
{
    bool SetSafeRulesForDirectory(string directoryName);
}
