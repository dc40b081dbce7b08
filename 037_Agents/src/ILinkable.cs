/*
 * Contract for a labelled object that can be activated and deactivated, and whose Link takes
 * another ILinkable and returns an ILinkable.
 */
namespace Agents
{
    public interface ILinkable
    {
        string Label { get; }
        bool IsVisible { get; }
        bool IsActive { get; }
        void Activate();
        void Deactivate();
        ILinkable Link(ILinkable other);

    }
}
