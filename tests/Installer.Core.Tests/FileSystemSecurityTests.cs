/*
 * Exercises LoggerSecurityService and SecuredDirectoryCreator inside a temporary directory, using
 * libc link to make a hard link. The first test builds four log paths: a file symlink, a hard
 * link, a file under a symlinked folder, and a file under missing folders. It checks that each
 * comes out as an empty plain file in a plain folder, while every link target keeps its text. The
 * second test checks that an existing folder reports true and that a missing nested one is made.
 */
using System.Runtime.InteropServices;
using Installer.Core.Services.Security.FileSystemAccessSecurityServices;
using Installer.Core.Services.Security.LoggerSecurityService;
using Installer.Core.Utilities.Logging;

namespace Installer.Core.Tests;

// The ACL step fails on Linux and is only logged, so its outcome is never asserted here.
public class FileSystemSecurityTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so each test gets its own temporary root.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory().FullName;

    public FileSystemSecurityTests()
    {
        // Logger is static, so each test points it at a log inside its own root.
        Logger.Prepare(Path.Combine(_root, "test.log"));
    }

    /// <summary>
    /// link returns 0 on success, which the first test asserts.
    /// </summary>
    [DllImport("libc", SetLastError = true)]
    private static extern int link(string existingPath, string newPath);

    private string WriteFile(string name, string text)
    {
        string path = Path.Combine(_root, name);
        // Parent folders are created first, so names such as "targets/symbolic.log" work.
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void SecureFilesReplacesLinkedLogsWithPlainFilesAndCreatesMissingFolders()
    {
        string symbolicTarget = WriteFile("targets/symbolic.log", "target");
        string hardTarget = WriteFile("targets/hard.log", "target");
        string folderTarget = WriteFile("targets/folder.log", "target");
        string symbolicLog = Path.Combine(_root, "logs", "symbolic.log");
        string hardLog = Path.Combine(_root, "logs", "hard.log");
        string linkedFolder = Path.Combine(_root, "linked");
        string folderLog = Path.Combine(linkedFolder, "folder.log");
        string newLog = Path.Combine(_root, "missing", "nested", "new.log");
        Directory.CreateDirectory(Path.Combine(_root, "logs"));
        // symbolicLog sits in a real folder but is itself a symlink to symbolicTarget.
        File.CreateSymbolicLink(symbolicLog, symbolicTarget);
        Assert.Equal(0, link(hardTarget, hardLog));
        // Through the linked folder, folderLog resolves to folderTarget without being a link
        // itself.
        Directory.CreateSymbolicLink(linkedFolder, Path.Combine(_root, "targets"));

        var directoryAccessSecurityService = new DirectoryAccessSecurityService();
        new LoggerSecurityService(new FileAccessSecurityService(), directoryAccessSecurityService, new SecuredDirectoryCreator(directoryAccessSecurityService), null!)
            .SecureFiles(new[] { symbolicLog, hardLog, folderLog, newLog });

        foreach (string log in new[] { symbolicLog, hardLog, folderLog, newLog }) {
            // Neither the log nor its parent folder may be a link, and the log must be empty.
            Assert.Null(new FileInfo(log).LinkTarget);
            Assert.Null(new DirectoryInfo(Path.GetDirectoryName(log)!).LinkTarget);
            Assert.Equal("", File.ReadAllText(log));
        }

        // Securing the logs must leave every original target's text unchanged.
        Assert.All(new[] { symbolicTarget, hardTarget, folderTarget }, target => Assert.Equal("target", File.ReadAllText(target)));
    }

    [Fact]
    public void CreateDirectoryKeepsExistingFolderAndCreatesMissingNestedOne()
    {
        var securedDirectoryCreator = new SecuredDirectoryCreator(new DirectoryAccessSecurityService());
        string nested = Path.Combine(_root, "a", "b");

        // An already existing folder still reports true.
        Assert.True(securedDirectoryCreator.CreateDirectory(_root));
        // Only the folder's existence is checked, not the returned value.
        securedDirectoryCreator.CreateDirectory(nested);
        Assert.True(Directory.Exists(nested));
    }
}
