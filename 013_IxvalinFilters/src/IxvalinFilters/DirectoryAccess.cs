using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace IxvalinFilters
{
  /// <summary>
  ///   Extensions for file system operations.
  /// </summary>
  public static class DirectoryAccess
  {
    /// <summary>
    /// Checks if write acces on a directory is available.
    /// </summary>
    /// <param name="dirInfo">
    /// The directory info object which directory to check.
    /// </param>
    /// <param name="reason">
    /// Output reason if write access denied.
    /// </param>
    /// <returns>
    /// Value indicating if write access granted.
    /// </returns>
    public static bool CanWrite(this FileSystemInfo dirInfo, out string reason)
    {
      return CanWritePath(dirInfo.FullName, out reason);
    }

    /// <summary>
    /// Checks if write acces on a directory is available.
    /// </summary>
    /// <param name="folderPath">
    /// Folder path which to check.
    /// </param>
    /// <param name="reason">
    /// Output reason if write access denied.
    /// </param>
    /// <returns>
    /// Value indicating if write access granted.
    /// </returns>
    public static bool CanWritePath(string folderPath, out string reason)
    {
      AuthorizationRuleCollection acl;

      if (!GetAcl(folderPath, out acl, out reason))
        return false;

      return HasAccessToWrite(folderPath, out reason, acl);
    }

    private static bool HasAccessToWrite(string folderPath, out string reason, AuthorizationRuleCollection acl)
    {
      reason = string.Empty;

      // Rules for the user's own SID and its groups are checked in order: a Deny rule for any write
      // right refuses access, the first Allow rule that includes the full Write right grants it.
      using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
      foreach(FileSystemAccessRule rule in acl)
      {
        if (!rule.IdentityReference.Equals(identity.User) && !identity.Groups.Contains(rule.IdentityReference))
          continue;
        if (rule.AccessControlType == AccessControlType.Deny && (FileSystemRights.Write & rule.FileSystemRights) != 0)
          break;
        if ((FileSystemRights.Write & rule.FileSystemRights) == FileSystemRights.Write && 
          rule.AccessControlType == AccessControlType.Allow)
          return true;
      }

      reason = string.Format("It looks like you do not have write access to the folder {0}.", folderPath);
      return false;
    }

    private static bool GetAcl(string folderPath, out AuthorizationRuleCollection acl, out string reason)
    {
      reason = string.Empty;

      try
      {
        // Inherited rules are included, and identities are given as SIDs so they can be compared
        // with the SIDs in the token's groups.
        acl = Directory.GetAccessControl(folderPath).
          GetAccessRules(true, true, typeof(SecurityIdentifier));
        return true;
      }
      catch (UnauthorizedAccessException exc)
      {
        acl = null;
        reason = string.Format("It looks like you do not have access to the folder {0}.\r\n"+
                               "The system message was: '{1}'", folderPath, exc.Message);
        return false;
      }
      catch (DirectoryNotFoundException)
      {
        acl = null;
        reason = string.Format("The directory {0} does not exist.", folderPath);
        return false;
      }
      catch (Exception exc)
      {
        acl = null;
        reason = exc.Message;
        return false;
      }
    }

    /// <summary>
    /// Tests and creates a directory
    /// </summary>
    /// <param name="folderPath">
    /// Folder path.
    /// </param>
    public static void EnsureDirectory(string folderPath)
    {
      DirectoryInfo info = new DirectoryInfo(folderPath);

      // Create also creates missing parent folders and does nothing if the folder already exists.
      if (!info.Exists)
        info.Create();
    }
  }
}
