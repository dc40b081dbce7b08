/*
 * Builds sub-array messages from a box-array model and a panel model.
 */
namespace Licensing
{
    internal interface IBuilderE
    {
        Licensing.IDisposableSource CreateSubArrayMessages(Licensing.BoxArrayModel boxArray, Licensing.IPanelModel source);
    }
}
