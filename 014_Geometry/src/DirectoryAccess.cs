/*
 * Checks whether the current Windows user may write to a directory. It reads the directory's
 * explicit and inherited access rules as SIDs and matches them against the user's own SID and
 * group SIDs. The result is a boolean plus a message that explains a refusal or a read failure and
 * is empty on success.
 */
using System;
using System.IO;
using System.Linq;
using System.Resources;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Geometry {
	// @cond
	public static class DirectoryAccess {

		/// <summary>
		/// Extension form that checks the item's full path.
		/// </summary>
		public static bool CanWrite(this FileSystemInfo info, out string message) {
			return DirectoryAccess.CanWriteAt(info.FullName, out message);
		}

		/// <summary>
		/// Returns early with the read-failure message when the rules cannot be obtained; otherwise
		/// the rule check sets the message.
		/// </summary>
		public static bool CanWriteAt(string path, out string message) {
			AuthorizationRuleCollection rules = null;
			if (!readFolderRules(path, out rules, out message))
				return false;
			return checkHavingWritePermission(path, out message, rules);
		}

		static bool checkHavingWritePermission(string path, out string message, AuthorizationRuleCollection rules) {
			message = string.Empty;
			using (WindowsIdentity identity = WindowsIdentity.GetCurrent()) {
			foreach (FileSystemAccessRule rule in rules) {
				// The user's own SID and group memberships are matched. Rules are checked in order:
				// a Deny rule for any write right refuses access, the first matching Allow rule grants it.
				if (rule.IdentityReference.Equals(identity.User) || identity.Groups.Contains(rule.IdentityReference)) {
					// For a Deny rule, any overlap with the Write bits is enough to refuse.
					if (rule.AccessControlType == AccessControlType.Deny && (rule.FileSystemRights & FileSystemRights.Write) != 0)
						return false;
					// An Allow rule must carry every Write bit. A rule that grants only some of
					// them is skipped, and the loop goes on.
					if ((rule.FileSystemRights & FileSystemRights.Write) == FileSystemRights.Write) {
						if (rule.AccessControlType == AccessControlType.Allow)
							return true;
					}
				}
			}
			}
			// Reached when no matching rule decides, so the absence of an explicit Allow counts as
			// no write access.
			message = string.Format("It looks like you do not have write access to the folder {0}.", path);
			return false;
		}

		static bool readFolderRules(string path, out AuthorizationRuleCollection rules, out string message) {
			message = string.Empty;
			rules = null;
			try {
				// The arguments true, true include explicit and inherited rules;
				// SecurityIdentifier makes the identities comparable with identity.User and
				// identity.Groups.
				rules = Directory.GetAccessControl(path).GetAccessRules(true, true, typeof(SecurityIdentifier));
				return true;
			}
			catch( UnauthorizedAccessException ex ) {
				message = string.Format("It looks like you do not have access to the folder {0}.\r\nThe system message was: '{1}'", path, ex.Message);
				return false;
			}
			catch( DirectoryNotFoundException ) {
				message = string.Format("The directory {0} does not exist.", path);
				return false;
			}
			catch( Exception ex ) {
				// Any other failure is reported with just its own message.
				message = ex.Message;
				return false;
			}
		}

		/// <summary> Creates the directory when it does not exist yet.
		/// </summary>
		public static void EnsureDirectory(string path) {
			var directory = new DirectoryInfo(path);
			if( !directory.Exists )
				directory.Create();
		}
	}
	// @endcond
}
