/*
 * Product-wide settings: product and license identity, icons and a default font, file types and
 * extensions, allowed themes, the texts and image for license and about views, and website and
 * registry locations. It also has three actions: applying the theme skin, startup work and opening
 * the website.
 */
using System;
using System.Collections.Generic;

namespace Licensing
{
    public interface IProjectSettings
    {
        bool IsTrialEnabled { get; }
        string ProductName { get; }
        string ShortProductName { get; }
        string ProductIcon { get; }
        System.Drawing.Icon ProductIconFile { get; }
        /// <summary>
        /// FeatureList and OpenFileExtensions are lists of file types, while SupportedExtensions
        /// holds plain strings.
        /// </summary>
        System.Collections.Generic.IList<s4gi.FileType> FeatureList { get; }
        System.Collections.Generic.IList<s4gi.FileType> OpenFileExtensions { get; }
        System.Collections.Generic.IList<string> SupportedExtensions { get; }
        string DefaultSaveExtension { get; }
        eaba.LicenseFlags.LicenseLevel LicenseLevel { get; }
        bool IsLicensed { get; }
        /// <summary>
        /// The product kind is a ToggleMode, either Basic or Free.
        /// </summary>
        ToggleMode ProductKindValue { get; }
        bool HasNewsletter { get; }
        System.Collections.Generic.IEnumerable<string> AllowedThemes { get; }
        string RegistryKeyPath { get; }
        string LicenseTitle { get; }
        string AboutImage { get; }
        string LicenseText { get; }
        string ExtraLabel { get; }
        string ProductVersion { get; }
        string ShortProductVersion { get; }
        string WebsiteUrl { get; }
        string SupportText { get; }
        string LicenseFileName { get; }
        string ImportSource { get; }
        string ExcludedFeature { get; }
        /// <summary>
        /// Marked obsolete, so any use of UpdateMode draws a warning; it is exposed only as an int.
        /// </summary>
        [System.Obsolete("This is very ugly")]
        int UpdateMode { get; }
        System.Drawing.Font DefaultFont { get; }
        int MaxLicenseAgeDays { get; }
        void ApplyThemeSkin();
        void OnStartup();
        void OpenWebsite();
    }
}
