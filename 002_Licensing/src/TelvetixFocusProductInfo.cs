/*
 * Supplies fixed settings for one licensed, non-trial edition: names, icons, file types, registry
 * path, license values and startup behavior, mostly as constant getters. Collection and font
 * properties build a new instance on every read, so a caller that modifies one does not affect
 * later reads. Behavior lives only in startup and website opening. OnStartup may show a newsletter
 * prompt whose callback, like OpenWebsite, routes into ShowWebsite, which launches the website URL
 * and shows an error dialog if that fails.
 */
using System.Collections.Generic;
using System;
using System.Drawing;
using System.Reflection;
using System.Diagnostics;
using BRASATRA.Focus.Properties;
using BRASATRA.Focus;

namespace Licensing
{
    // TELVETIX Focus options.
    internal class TelvetixFocusProductInfo : IProjectSettings
    {
        public bool IsTrialEnabled { get { return false; } }
        // Name of the application executable.
        public string ProductName { get { return "TELVETIX Focus 3"; } }
        // Name of the application product.
        public string ShortProductName { get { return "TELVETIX Focus"; } }
        public string ProductIcon { get { return BRASATRA.Focus._BELREREX.BELREREX.njqg; } }
        // List of file extensions associated with the application. All given extensions are case insensitive.
        public IList<s4gi.FileType> FeatureList { get { return new List<s4gi.FileType> {
            new s4gi.FileType(new[] { "fc3", "fc2" }, Strings.FocusAllProjectFileFormatsDescription),
            new s4gi.FileType("fc3", Strings.Focus3ProjectFilesDescription),
            new s4gi.FileType("fc2", Strings.Focus2ProjectFilesDescription),
            new s4gi.FileType("*", Strings.FileDialogAllFilesDescription)
        }; } }
        // List of file extensions shown in the file open dialog. All given extensions are case insensitive.
        public IList<s4gi.FileType> OpenFileExtensions { get { return new List<s4gi.FileType> {
            new s4gi.FileType("fc3", Strings.Focus3ProjectFilesDescription),
            new s4gi.FileType("*", Strings.FileDialogAllFilesDescription)
        }; } }
        public Icon ProductIconFile { get { return BRASATRA.Focus._BELREREX.BELREREX.njqi; } }
        // List of relevant file extensions supported for opening. Without asterisks.
        public IList<string> SupportedExtensions { get { return new List<string>() { "fc3", "fc2" }; } }
        // Which file extension is shown first in the file save dialog.
        public string DefaultSaveExtension { get { return "fc3"; } }
        public eaba.LicenseFlags.LicenseLevel LicenseLevel { get { return eaba.LicenseFlags.LicenseLevel.Basic; } }
		public bool IsLicensed { get { return true; } }
        public ToggleMode ProductKindValue { get { return ToggleMode.Basic; } }
        public bool HasNewsletter { get { return false; } }
        // Themes allowed in this instantiation
        public IEnumerable<string> AllowedThemes { get { return new List<string>() { "default" }; } }
        public string RegistryKeyPath { get { return "Software\\BELREREX\\TELVETIX Focus 3"; } }
        public string LicenseTitle { get { return Strings.FileUsersGuide; } }
        public string AboutImage { get { return BRASATRA.Focus._BELREREX.BELREREX.njqd; } }
        public string LicenseText { get { return Strings.WebsiteTelvetixFocus; } }
        public string ExtraLabel { get { return ""; } }
        // Version string .
        public string ProductVersion { get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); } }
        // Version string .
        public string ShortProductVersion { get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(3); } }
        public string WebsiteUrl { get { return Strings.WebsiteBelrerexNewsletter; } }
        public string SupportText { get { return Strings.CopyRightNoticeFocus; } }
        public string LicenseFileName { get { return "FocusLicensedV3"; } }
        public string ImportSource { get { return "Focus2"; } }
        public string ExcludedFeature { get { return "GLLs"; } }
        public int UpdateMode { get { return 0; } }
        // Used as default font for controls in this application.
        public Font DefaultFont { get { return new Font(SystemFonts.DefaultFont.FontFamily, 11F, GraphicsUnit.Pixel); } }
        public int MaxLicenseAgeDays { get { return 40; } }
        /// <summary>
        /// Delegates to ShowWebsite, so the same error handling applies as for the newsletter
        /// prompt callback.
        /// </summary>
        public void OpenWebsite() { ShowWebsite(); }
        // Preload actions
        public void ApplyThemeSkin() { }
        /// <summary>
        /// Does nothing when the newsletter registration setting is off; otherwise it shows the
        /// prompt with a callback that opens the website.
        /// </summary>
        public void OnStartup()
        {
            if (!Settings.Default.ShowFormNewsletterRegistration)
                return;
            // The EventHandler wraps the two-argument ShowWebsite overload, which ignores its
            // arguments and forwards to the parameterless one.
            NewsletterRegistrationForm.Prompt(new EventHandler(ShowWebsite));
        }
        private void ShowWebsite()
        {
            // Process.Start receives the URL string. Any exception it throws is caught and turned
            // into an error dialog instead of propagating to the caller.
            try
            {
                Process.Start(WebsiteUrl);
            }
            catch
            {
                // The dialog comes from the service locator. Its text inserts the URL into the
                // error format string, and its caption is the three-part version, e.g. 3.1.4 from
                // assembly version 3.1.4.0.
                s4gi.MessageBoxDialogBase dialog = ServiceLocator.GetCurrent().Create<s4gi.MessageBoxDialogBase>();
                dialog.Text = string.Format(Strings.ErrorWebsiteNotAvailable, WebsiteUrl);
                dialog.Caption = ShortProductVersion;
                dialog.Icon = s4gi.MessageIconKind.Critical;
                dialog.Show();
            }
        }
        /// <summary>
        /// Adapter with the EventHandler signature so ShowWebsite can be passed as the newsletter
        /// prompt callback; sender and e are unused.
        /// </summary>
        private void ShowWebsite(object sender, EventArgs e)
        {
            ShowWebsite();
        }
    }
}
