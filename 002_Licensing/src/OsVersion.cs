namespace Licensing
{
    /// <summary>
    /// Windows versions that MainForm.GetOperatingSystem tells apart, oldest first, so they compare by age.
    /// </summary>
    public enum OsVersion
    {
        Unknown,
        Windows95,
        Windows98,
        Windows98SE,
        WindowsMe,
        WindowsNT351,
        WindowsNT4,
        Windows2000,
        WindowsXP,
        WindowsVista,
        Windows7
    }
}
