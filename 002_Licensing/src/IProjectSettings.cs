using System;
using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    /// Product identity, licence and startup settings supplied by the host product.
    /// </summary>
    public interface IProjectSettings
    {
        bool IsTrialEnabled { get; }
        string ProductName { get; }
        string ShortProductName { get; }
        string ProductIcon { get; }
        System.Drawing.Icon ProductIconFile { get; }
        System.Collections.Generic.IList<s4gi.ChannelOption> FeatureList { get; }
        System.Collections.Generic.IList<s4gi.ChannelOption> OptionalFeatureList { get; }
        System.Collections.Generic.IList<string> ModuleNames { get; }
        string ProductCode { get; }
        /// <summary>
        /// Licence level the product requires to run.
        /// </summary>
        eaba.LicenseFlags.LicenseLevel RequiredLicenseLevel { get; }
        bool IsLicensed { get; }
        ToggleMode ProductKindValue { get; }
        bool HasNewsletter { get; }
        System.Collections.Generic.IEnumerable<string> SupportedFileExtensions { get; }
        string RegistryKeyPath { get; }
        string LicenseTitle { get; }
        string AboutImage { get; }
        string LicenseText { get; }
        string CopyrightText { get; }
        string ProductVersion { get; }
        string ShortProductVersion { get; }
        string WebsiteUrl { get; }
        string SupportText { get; }
        string LicenseFileName { get; }
        string ManualFileName { get; }
        string DataFolderName { get; }
        /// <summary>
        /// Marked obsolete, so every use is flagged at build time.
        /// </summary>
        [System.Obsolete("This is very ugly")]
        int LegacyBuildNumber { get; }
        System.Drawing.Font DefaultFont { get; }
        /// <summary>
        /// Age limit for a licence, expressed in days.
        /// </summary>
        int MaxLicenseAgeDays { get; }
        /// <summary>
        /// Applies the product theme skin.
        /// </summary>
        void ApplyThemeSkin();
        /// <summary>
        /// Hook called at application startup.
        /// </summary>
        void OnStartup();
        void OpenWebsite();
    }
}
