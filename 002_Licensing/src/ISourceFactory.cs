/*
 * Creates a select system definition controller.
 */
namespace Licensing
{
    internal interface ISourceFactory
    {
        Licensing.SelectSystemDefinitionController CreateController();
    }
}
