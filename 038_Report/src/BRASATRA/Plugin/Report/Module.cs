/*
 * Holds the identifier that ties additional report-content plugins to this module.
 */
namespace BRASATRA.Plugin.Report
{
    public static class Module
    {
        public const string Id = "AdditionalReportContent";
    }
}
