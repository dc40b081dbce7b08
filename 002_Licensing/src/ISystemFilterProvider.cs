/*
 * Creates system definition filter data for a license.
 */
namespace Licensing
{
    internal interface ISystemFilterProvider
    {
        BRASATRA.Plugin.SystemDefinitionFilterData.ISystemDefinitionFilterData CreateFilterData(eaba.License license);
    }
}
