/*
 * Lists the UI languages the application can switch to and sets the current thread's UI culture.
 * The constructor scans once for culture-named subdirectories beside the assembly that defines
 * MainForm, adds en-US, and keeps the result as a fixed array. AvailableCultures returns that
 * snapshot, and the DisplayName setter checks a requested tag against it before changing the
 * thread's CurrentUICulture, falling back to en-US when the tag is not listed.
 */
namespace Licensing
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO.Abstractions;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Allows querying for available localization files and changing the application
    /// language.
    /// </summary>
    public class CultureSelector : IDisplayable
    {
        #region Fields

        /// <summary>
        /// Always appended to the scanned folder names, so it is listed even without its own
        /// folder, and used when a requested culture is not listed.
        /// </summary>
        private const string DefaultCulture = "en-US";

        private readonly IFileSystem fileSystem;

        private readonly IEnumerable<CultureOption> availableCultures;

        #endregion

        public CultureSelector(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
            // The field is assigned before this check, but the check still runs before
            // FindAvailableCultures dereferences it.
            Validation.ArgumentGuard.ThrowIfNullNamed(fileSystem, "fileSystem");
            this.availableCultures = this.FindAvailableCultures();
        }

        #region Implementation of IDisplayable

        /// <summary>
        /// Reads and writes only the calling thread's UI culture; other threads keep theirs.
        /// </summary>
        private static string CurrentUICultureName
        {
            get
            {
                return Thread.CurrentThread.CurrentUICulture.Name;
            }

            set
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(value);
            }
        }

        /// <summary>
        /// Gets a list of available languages.
        /// </summary>
        /// <returns>
        /// The enumeration of all available cultures.
        /// </returns>
        public IEnumerable<CultureOption> AvailableCultures
        {
            get
            {
                return this.availableCultures;
            }
        }

        /// <summary>
        /// Gets or sets the name of the current user interface culture. A culture
        /// that is not available falls back to the default culture.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return CurrentUICultureName;
            }

            set
            {
                // Setting the current name again returns early, so a tag that is not listed but
                // already active stays active instead of being replaced by en-US.
                if (CurrentUICultureName == value) {
                    return;
                }

                if (this.AvailableCultures.Any(option => option.LanguageTag == value)) {
                    CurrentUICultureName = value;
                    return;
                }

                CurrentUICultureName = DefaultCulture;
            }
        }

        #endregion

        #region Auxiliary Members

        private IEnumerable<CultureOption> FindAvailableCultures()
        {
            // Example: a folder named de-DE beside the assembly gives tag de-DE with the native
            // name of its parent culture, de; a folder named en-US yields en-US twice, because the
            // default is added regardless.
            var cultures = this.fileSystem.FileInfo.
                FromFileName(System.Reflection.Assembly.GetAssembly(typeof(MainForm)).Location).
                Directory.
                GetDirectories().
                Select(directory => directory.Name).
                Concat(new[] { DefaultCulture }).
                Select(TryCreateCulture).
                Where(culture => culture != null).
                Select(CreateOption);

            // Materializes the query, so the directory scan and culture creation run once, here,
            // rather than on each enumeration.
            return cultures as CultureOption[] ?? cultures.ToArray();
        }

        private static CultureInfo TryCreateCulture(string name)
        {
            CultureInfo culture;
            try
            {
                culture = new CultureInfo(name);
            }
            catch (System.Exception)
            {
                // Names that CultureInfo rejects become null and are filtered out by the caller,
                // so unrelated folders do not stop the scan.
                return null;
            }

            return culture;
        }

        private static CultureOption CreateOption(CultureInfo culture)
        {
            return new CultureOption(
                culture.IetfLanguageTag,
                culture.IsNeutralCulture
                    ? culture.NativeName
                    : culture.Parent.NativeName);
        }
    #endregion
    }
}
