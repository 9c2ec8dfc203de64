/*
 * Prepares each log file path before use, one path at a time. A file or parent directory that is a
 * link or reparse point has its reparse data removed. A file that is a hard link, or whose
 * hard-link check fails, is deleted. A missing file is created empty inside a directory made by
 * the secured directory creator, and then the file access service resets the file's owner and ACL.
 * Because the hard-link deletion comes before the existence check, a deleted file goes into the
 * create branch.
 */
using Installer.Core.Services.GeneralHelpers.SystemHelpers;
using Installer.Core.Services.Security.FileSystemAccessSecurityServices;
using Installer.Core.Utilities.Logging;
using Installer.Core.WindowsApi.Kernel32Api;
using Installer.Core.Helpers;

namespace Installer.Core.Services.Security.LoggerSecurityService;

public class LoggerSecurityService : ILoggerSecurityService
{
    private readonly IFileAccessSecurityService _fileAccessSecurityService;
    private readonly IDirectoryAccessSecurityService _directoryAccessSecurityService;
    private readonly ISecuredDirectoryCreator _securedDirectoryCreator;
    private readonly IProcessWrappers _processWrappers;

    public LoggerSecurityService
    (IFileAccessSecurityService fileAccessSecurityService, IDirectoryAccessSecurityService directoryAccessSecurityService, ISecuredDirectoryCreator securedDirectoryCreator, IProcessWrappers processWrappers)
    {
        _fileAccessSecurityService = fileAccessSecurityService ?? throw new ArgumentNullException(nameof(fileAccessSecurityService));
        _directoryAccessSecurityService = directoryAccessSecurityService ?? throw new ArgumentNullException(nameof(directoryAccessSecurityService));
        _securedDirectoryCreator = securedDirectoryCreator;
        _processWrappers = processWrappers;
    }

    public void SecureFiles(IEnumerable<string> loggerFilePathsToSecure)
    {
        if (loggerFilePathsToSecure == null) {
            throw new ArgumentNullException("Cannot secure logger files. The specified list(loggerFilePathsToSecure) is NULL.");
        }

        foreach (var filePath in loggerFilePathsToSecure) {
            if (IsFileReparsePoint(filePath)) {
                Kernel32Api.DeleteReparsePoint(filePath);
            }

            string? directoryPath = Path.GetDirectoryName(filePath);
            if (IsDirectoryReparsePoint(directoryPath)) {
                Kernel32Api.DeleteReparsePoint(directoryPath);
            }

            if (IsFileHardlink(filePath)) {
                PathsManagementHelpers.DeleteFileIfExist(filePath);
            }

            if (!File.Exists(filePath)) {
                // The creator is called without the secure flag, so an already existing directory
                // keeps its ACL and only a newly created one is secured.
                _securedDirectoryCreator.CreateDirectory(directoryPath!);
                File.Create(filePath).Dispose();
            }

            _fileAccessSecurityService.SetSafeRuleForFile(filePath);
        }
    }


    public static bool IsDirectoryReparsePoint(string? directoryPath)
    {
	    if (!Directory.Exists(directoryPath)) {
		    return false;
	    }

        // A path with no parent, such as C:\, always returns false, so no reparse data is removed
        // from a drive root.
        if (IsRootDirectory(directoryPath)) {
            return false;
        }

        bool isReparsePoint = Kernel32Api.IsReparsePoint(directoryPath);

        // Either the reparse attribute reported by Kernel32Api or a resolvable link target,
        // followed to the final target, counts as a reparse point.
        return isReparsePoint || Directory.ResolveLinkTarget(directoryPath!, true) != null;
    }

	public static bool IsFileReparsePoint(string? filePath)
	{
		if (!File.Exists(filePath))
		{
			return false;
		}

		return File.ResolveLinkTarget(filePath, true) != null;
	}

	private bool IsFileHardlink(string filePath)
	{
		try {
			if (!File.Exists(filePath)) {
				return false;
			}

			return Kernel32Api.IsFileHardlink(filePath);
		}
		catch (Exception exception) {
			Logger.Exception(exception, "Something went wrong while checking if file is a reparsepoint/hardlink/symlink/junction. Path = \"" + (filePath ?? "NULL") + "\"");
		}

		// Reached only after a failed check; the path is then treated as a hard link, so
		// SecureFiles deletes the file.
		return true;
	}

	private static bool IsRootDirectory(string? path)
	{
        if (string.IsNullOrEmpty(path)) {
            return false;
        }

        DirectoryInfo directoryInfo = new DirectoryInfo(path);
        return directoryInfo.Parent == null;
	}

}
