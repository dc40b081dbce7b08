using System;
using System.IO;
using Microsoft.Win32;

namespace Licensing
{
    /// <summary>
    /// Finds the folder that the project open and save dialogs start in.
    /// </summary>
    internal static class ProjectLocator
    {
        /// <summary>
        /// The folder of the last opened or saved project while it still exists, else the user's documents folder.
        /// </summary>
        public static string FindProjectDirectory()
        {
            string directory = MainForm.Settings2.LastUsedProjectDirectory;
            return !string.IsNullOrEmpty(directory) && Directory.Exists(directory)
                ? directory
                : Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        /// <summary>
        /// A value of the product's registry key under the given root, empty when the key or the value is missing.
        /// </summary>
        public static string ReadProjectPath(RegistryKey root, string name)
        {
            using (RegistryKey key = root.OpenSubKey(ActiveRendererProvider.GetRenderer().RegistryKeyPath))
            {
                return key?.GetValue(name) as string ?? "";
            }
        }
    }
}
