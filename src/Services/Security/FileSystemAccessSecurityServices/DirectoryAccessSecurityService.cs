/*
 * Locks a directory down so that the Administrators group owns it and has full control and the
 * Users group has read access, both inherited by subfolders and files, while all other entries are
 * dropped. SetSafeRulesForDirectory first requires an existing directory that is not a drive root.
 * It then sets the owner and writes the new rules in two separate read-modify-write passes. It
 * returns true only when both passes finish; failures are logged and return false, or are rethrown
 * while the logger is not ready.
 */
using System.Security.Principal;
using Installer.Core.Utilities.Logging;

namespace Installer.Core.Services.Security.FileSystemAccessSecurityServices;

using System.Security.AccessControl;

public class DirectoryAccessSecurityService : IDirectoryAccessSecurityService
{
    private static readonly IdentityReference AdministratorsIdentifier = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
    private static readonly IdentityReference AllUsersIdentifier = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

    private static readonly FileSystemAccessRule FullControlAdminsRuleAllow = new FileSystemAccessRule(
        AdministratorsIdentifier,
        FileSystemRights.FullControl,
        InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
        PropagationFlags.None,
        AccessControlType.Allow);

    private static readonly FileSystemAccessRule UsersReadRuleAllow = new FileSystemAccessRule(
        AllUsersIdentifier,
        FileSystemRights.Read,
        InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
        PropagationFlags.None,
        AccessControlType.Allow);

    public bool SetSafeRulesForDirectory(string directoryName)
    {
        try {
            DirectoryInfo directoryInfo = new DirectoryInfo(directoryName);

            // Drive roots return false without any ACL change; a missing directory throws inside
            // this check and ends as false through the catch.
            if (!IsPossibleToSetAccessRules(directoryName)) {
                return false;
            }

            SetDirectoryOwnershipForAdmin(directoryInfo);

            SetSafeAccessRules(directoryInfo);

            return true;
        }
        catch (Exception exception) {
            if (!Logger.IsLoggerPrepared) {
                throw;
            }

            Logger.Exception(exception, "Something went wrong while setting write access rule for administrator only. Directory name = \"" + (directoryName ?? "NULL") + "\".");
        }

        return false;
    }

    private static void SetDirectoryOwnershipForAdmin(DirectoryInfo directoryInfo)
    {
        DirectorySecurity acl = directoryInfo.GetAccessControl();
        // IdentityReference compares by SID value, so the owner is rewritten only when it is not
        // already the Administrators group.
        if (acl.GetOwner(typeof(SecurityIdentifier)) != AdministratorsIdentifier) {
            acl.SetOwner(AdministratorsIdentifier);
            directoryInfo.SetAccessControl(acl);
        }
    }

    private static void SetSafeAccessRules(DirectoryInfo directoryInfo)
    {
        DirectorySecurity acl = directoryInfo.GetAccessControl();

        // Only explicit rules are listed (includeInherited false); inherited ones are dropped by
        // the protection call below.
        foreach (var rule in acl.GetAccessRules(true, false, typeof(SecurityIdentifier)).Cast<FileSystemAccessRule>()) {
            acl.RemoveAccessRule(rule);
        }

        acl.AddAccessRule(FullControlAdminsRuleAllow);
        acl.AddAccessRule(UsersReadRuleAllow);

        // Cuts inheritance from the parent, and with preserveInheritance false discards inherited
        // entries, leaving only the two rules added above.
        acl.SetAccessRuleProtection(true, false);

        directoryInfo.SetAccessControl(acl);
    }

    private static bool IsPossibleToSetAccessRules(string directoryName)
    {
        if (!Directory.Exists(directoryName)) {
            throw new DirectoryNotFoundException("The specified directory does not exist. Path = \"" + (directoryName ?? "NULL") + "\".");
        }

        return !IsDirectoryAnyLocalDisk(directoryName);
    }

    private static bool IsDirectoryAnyLocalDisk(string directoryName)
    {
        // Matches drive names such as C:\ ignoring case, so c:\ is refused, but C: without the
        // trailing separator does not match.
        return DriveInfo.GetDrives().Any(d => d.Name.Equals(directoryName, StringComparison.OrdinalIgnoreCase));
    }
}
