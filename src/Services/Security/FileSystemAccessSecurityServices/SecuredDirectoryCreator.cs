/*
 * Creates a directory if needed and hands it to the directory access service to apply its
 * ownership and ACL rules, reporting success as a bool.
 */
using Installer.Core.Utilities.Logging;

namespace Installer.Core.Services.Security.FileSystemAccessSecurityServices;

public class SecuredDirectoryCreator : ISecuredDirectoryCreator
{
    private readonly IDirectoryAccessSecurityService _directoryAccessSecurityService;

    public SecuredDirectoryCreator(IDirectoryAccessSecurityService directoryAccessSecurityService)
    {
        _directoryAccessSecurityService = directoryAccessSecurityService;
    }

    public bool CreateDirectory(string path, bool secureEvenIfDirectoryAlreadyExists = false)
    {
        try {
            bool directoryExists = Directory.Exists(path);

            // An existing directory is left unchanged and reported as success unless the caller
            // asks to secure it anyway.
            if (directoryExists && !secureEvenIfDirectoryAlreadyExists) {
                return true;
            }

            if (directoryExists) {
                // False here can also mean the path is a drive root, which the directory service
                // refuses.
                return _directoryAccessSecurityService.SetSafeRulesForDirectory(path);
            }

            // CreateDirectory also creates missing parents, but only the leaf, under its full
            // path, gets the rules.
            DirectoryInfo fullDirectoryInfo = Directory.CreateDirectory(path);

            return _directoryAccessSecurityService.SetSafeRulesForDirectory(fullDirectoryInfo.FullName);
        }
        catch (Exception exception) {
            Logger.Exception(exception, "Something went wrong during creation of secured folder. Path = \"" + (path ?? "NULL") + "\"");
        }

        return false;
    }
}
