/*
 * Wraps a secondary properties controller into a key-value controller.
 */
namespace Licensing
{
    internal interface ISecondaryPropertiesHandler
    {
        Licensing.IKeyValue CreateController(BRASATRA.Plugin.SecondaryProperties.ISecondaryPropertiesController controller);
    }
}
