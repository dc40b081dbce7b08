using System.Drawing;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using BRASATRA.Focus;

namespace Licensing
{
    // Options for TalnoLia.
    internal class TalnoLiaProductInfo : IProjectSettings
    {
        public bool IsTrialEnabled { get { return true; } }
        // Name of the application executable. For CS3 we extend the name with +
        public string ProductName { get { return "TalnoLia+"; } }
        // Name of the application product. For CS3 we extend the name with +
        public string ShortProductName { get { return "TalnoLia+"; } }
        public string ProductIcon { get { return BRASATRA.Focus._BELREREX.BELREREX.njqh; } }
        public Icon ProductIconFile { get { return BRASATRA.Focus._BELREREX.BELREREX.njqf; } }
        // List of file extensions associated with the application. All given extensions are case insensitive.
        public IList<s4gi.FileType> FeatureList { get { return new List<s4gi.FileType> { new s4gi.FileType(new[] { "cs3", "cs+" }, Strings.TalnoLiaProjectFilesDescription), new s4gi.FileType("cs3", Strings.TalnoLiaProjectFilesDescription), new s4gi.FileType("cs+", Strings.TalnoLiaProjectFilesDescription), new s4gi.FileType("*", Strings.FileDialogAllFilesDescription) }; } }
        // List of file extensions shown in the file open dialog. All given extensions are case insensitive.
        public IList<s4gi.FileType> OpenFileExtensions { get { return new List<s4gi.FileType> { new s4gi.FileType("cs3", Strings.TalnoLiaProjectFilesDescription), new s4gi.FileType("*", Strings.FileDialogAllFilesDescription) }; } }
        // List of relevant file extensions supported for opening. Without asterisks.
        public IList<string> SupportedExtensions { get { return new List<string>() { "cs+", "cs3"}; } }
        // Which file extension is shown first in the file save dialog.
        public string DefaultSaveExtension { get { return "cs3"; } }
        public eaba.LicenseFlags.LicenseLevel LicenseLevel { get { return eaba.LicenseFlags.LicenseLevel.Professional; } }
		/// <summary>
		/// The opposite of the other edition, which also has trial turned off.
		/// </summary>
		public bool IsLicensed { get { return false; } }
        public ToggleMode ProductKindValue { get { return ToggleMode.Free; } }
        public bool HasNewsletter { get { return true; } }
        // Themes allowed in this instantiation
        public IEnumerable<string> AllowedThemes { get { return new List<string>() { "light", "dark" }; } }
        /// <summary>
        /// Registry path under the current user or machine hive, kept apart from the other
        /// edition's key.
        /// </summary>
        public string RegistryKeyPath { get { return "Software\\SylaNor\\TalnoLia+"; } }
        public string LicenseTitle { get { return Strings.SylaNorUsersGuide; } }
        public string AboutImage { get { return BRASATRA.Focus._BELREREX.BELREREX.njqe; } }
        public string LicenseText { get { return Strings.WebsiteTalnoLia; } }
        public string ExtraLabel { get { return ""; } }
        // Application version
        public string ProductVersion { get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(); } }
        // Version string .
        public string ShortProductVersion { get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(3); } }
        public string WebsiteUrl { get { return Strings.WebsiteBrisaTroNews; } }
        public string SupportText { get { return Strings.CopyRightNoticeTalnolia; } }
        public string LicenseFileName { get { return "TalnoLiaLicensed"; } }
        public string ImportSource { get { return "Focus2"; } }
        public string ExcludedFeature { get { return "GLLs"; } }
        public int UpdateMode { get { return 0; } }
        // Used as default font for controls in this application.
        public Font DefaultFont { get { return new Font(SystemFonts.DefaultFont.FontFamily, 11F, GraphicsUnit.Pixel); } }
        public int MaxLicenseAgeDays { get { return 50; } }
        public void OnStartup() { }
        // Preload actions
        public void ApplyThemeSkin()
        {
            #region Skinsoft

            // With the dark theme off, the skin is removed, so the default look of the controls is
            // used.
            if (!MainForm.Settings2.DarkThemeEnabled)
            {
                // removeling of skinsoft
                SkinSoft.VisualStyler.VisualStyler.RemoveApplicationSkin();
            }

            #endregion Skinsoft
        }
        /// <summary>
        /// Failures from opening the link are caught and shown as an error dialog holding the
        /// address and version.
        /// </summary>
        public void OpenWebsite()
        {
            try
            {
                // Opens the address with the shell's default handler.
                Process.Start(WebsiteUrl);
            }
            catch
            {
                s4gi.MessageBoxDialogBase dialog = ServiceLocator.GetCurrent().Create<s4gi.MessageBoxDialogBase>();
                dialog.Text = string.Format(Strings.ErrorWebsiteNotAvailable, WebsiteUrl);
                dialog.Caption = ShortProductVersion;
                dialog.Icon = s4gi.MessageIconKind.Critical;
                dialog.Show();
            }
        }
    }
}
