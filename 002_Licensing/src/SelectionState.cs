/*
 * Holds two non-null value holders fixed at construction: the selected one is exposed as Minimum
 * and the highlighted one as Maximum, and both are read-only from outside.
 */
namespace Licensing
{
    class SelectionState : IRangeProvider
    {
        private IValueHolder3 selectedObject;
        private IValueHolder3 highlightedObject;

        public SelectionState(IValueHolder3 selected, IValueHolder3 highlighted)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(selected, "selectedObject");
            Validation.ArgumentGuard.ThrowIfNullNamed(highlighted, "highlightedObject");

            Minimum = selected;
            Maximum = highlighted;
        }

        public IValueHolder3 Minimum { get => selectedObject; private set => selectedObject = value; }
        public IValueHolder3 Maximum { get => highlightedObject; private set => highlightedObject = value; }
    }
}
