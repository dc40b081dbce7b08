/*
 * Plugin contract through which additional modules write their own content into a report.
 */
using BRASATRA.Plugin;

namespace BRASATRA.Plugin.Report
{
    [PluginModuleId(Module.Id, PluginInstanceModuleType.Additional)]
    public interface IAdditionalSectionContent
    {
        void Provide(IReportContent content);
    }
}
