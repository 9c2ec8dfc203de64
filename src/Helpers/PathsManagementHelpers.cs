/*
 * Deletes a file only when File.Exists reports it, so a missing path is no error.
 */
namespace Installer.Core.Helpers;

public static class PathsManagementHelpers
{
    public static void DeleteFileIfExist(string filePath)
    {
        if (File.Exists(filePath)) {
            File.Delete(filePath);
        }
    }
}
