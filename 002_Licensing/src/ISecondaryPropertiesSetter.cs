/*
 * Creates a model for a secondary properties controller and a target object.
 */
namespace Licensing
{
    internal interface ISecondaryPropertiesSetter
    {
        Licensing.IQueryFactory2 CreateModel(BRASATRA.Plugin.SecondaryProperties.ISecondaryPropertiesController controller, object target);
    }
}
