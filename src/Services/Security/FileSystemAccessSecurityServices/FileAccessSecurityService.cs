/*
 * Gives a single file the same owner and ACL scheme as the directory service: Administrators
 * become the owner, and all explicit rules are replaced by Administrators full control and Users
 * read, with inheritance from the parent cut off. These rules carry no inheritance flags.
 * SetSafeRuleForFile returns nothing, so callers learn of failure only through the log or a
 * rethrown exception.
 */
using System.Security.AccessControl;
using System.Security.Principal;
using Installer.Core.Utilities.Logging;

namespace Installer.Core.Services.Security.FileSystemAccessSecurityServices;

public class FileAccessSecurityService : IFileAccessSecurityService
{
    private static readonly IdentityReference AdministratorIdentifier = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
    private static readonly IdentityReference AllUsersIdentifier = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

    private static readonly FileSystemAccessRule FullControlAdminRuleAllow = new FileSystemAccessRule(
        AdministratorIdentifier,
        FileSystemRights.FullControl,
        AccessControlType.Allow);

    private static readonly FileSystemAccessRule UsersReadRuleAllow = new FileSystemAccessRule(
        AllUsersIdentifier,
        FileSystemRights.Read,
        AccessControlType.Allow);

    public void SetSafeRuleForFile(string fileName)
    {
        try {
            FileInfo fileInfo = new FileInfo(fileName);

            SetFileOwnershipForAdmin(fileInfo);

            SetSafeAccessRules(fileInfo);
        }
        catch (Exception exception) {
            // Before the logger is ready, the exception propagates to the caller instead of being
            // logged.
            if (!Logger.IsLoggerPrepared) {
                throw;
            }

            Logger.Exception(exception, "Something went wrong while setting readonly rule on file. Path = " + (fileName ?? "NULL") + ".");
        }
    }

    private static void SetFileOwnershipForAdmin(FileInfo fileInfo)
    {
        FileSecurity acl = fileInfo.GetAccessControl();
        if (acl.GetOwner(typeof(SecurityIdentifier)) != AdministratorIdentifier) {
            acl.SetOwner(AdministratorIdentifier);
            fileInfo.SetAccessControl(acl);
        }
    }

    private static void SetSafeAccessRules(FileInfo fileInfo)
    {
        FileSecurity acl = fileInfo.GetAccessControl();

        foreach (var rule in acl.GetAccessRules(true, false, typeof(SecurityIdentifier)).Cast<FileSystemAccessRule>()) {
            acl.RemoveAccessRule(rule);
        }

        acl.AddAccessRule(FullControlAdminRuleAllow);
        acl.AddAccessRule(UsersReadRuleAllow);

        // With preserveInheritance false this strips the inherited entries that
        // GetAccessRules(true, false, ...) left out of the removal loop.
        acl.SetAccessRuleProtection(true, false);

        fileInfo.SetAccessControl(acl);
    }
}
