namespace eaba
{
    /// <summary>
    /// Licence levels that a product requires and that a licence holds (IProjectSettings.LicenseLevel,
    /// IPathResolver.CheckLicense, the library's HasLevel checks).
    /// </summary>
    public static class LicenseFlags
    {
        public enum LicenseLevel
        {
            Trial,
            Basic,
            Professional,
            Full
        }
    }
}
