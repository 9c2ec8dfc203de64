/*
 * Creates a directory; the flag asks to secure it even when it already exists.
 */
namespace Installer.Core.Services.Security.FileSystemAccessSecurityServices;

public interface ISecuredDirectoryCreator
{
    bool CreateDirectory(string path, bool secureEvenIfDirectoryAlreadyExists = false);
}
