using System.Reflection;

namespace Licensing
{
    using System.IO;

    /// <summary>
    /// Reads the default themes from the application path.
    /// </summary>
    public class ThemeLoader : ISymbolResolver
    {
        /// <summary>
        /// Gets the default theme of given name.
        /// </summary>
        ///
        /// <param name="themeName">
        /// Name of the theme.
        /// </param>
        ///
        /// <returns>
        /// The theme data containing the default theme.
        /// </returns>
        public s4dti.ThemeLoader LoadTheme(string themeName)
        {
            var directory = GetThemeDirectory();
            // Path is themes\<name>\Theme.dat beside the executing assembly. The name is not
            // validated.
            return s4dti.ThemeLoader.Open(
                string.Format("{0}{1}\\Theme.dat", directory, themeName), null);
        }

        /// <summary>
        /// Gets the directory of all theme files.
        /// </summary>
        /// <returns>
        /// The directory of all theme files.
        /// </returns>
        private static string GetThemeDirectory()
        {
            var directory = Path.GetDirectoryName(
                Assembly.GetExecutingAssembly().Location);

            // Ends with a separator so the theme name can be appended directly.
            return directory + "\\themes\\";
        }
    }
}
