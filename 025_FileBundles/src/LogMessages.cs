/*
 * Message keys written into log entries, such as when no bundle exists at a path.
 */
namespace FileBundles
{
    public static class LogMessages
    {
        public const string NoValidFileBundleUnderPath = "BRASATRA.FormatSpecs.NoValidFileBundleUnderPath";
    }
}
