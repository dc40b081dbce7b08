/*
 * Sets or clears the label item of an executable node.
 */
namespace Licensing
{
    internal interface IRelationManager
    {
        void ClearLabel(Licensing.IExecutableNode node);
        void SetLabel(Licensing.IExecutableNode node, Licensing.IEditableItem label);
    }
}
