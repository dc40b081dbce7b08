/*
 * Resets an edited selection to whatever the lockable selection currently holds, by assigning
 * lockableSelection.Value into the edited value holder. Both collaborators are required and
 * checked in the constructor.
 */
namespace Licensing
{
    using System;

    internal class SelectionLockCommand : IResettable2
    {
        public SelectionLockCommand(IValueHolder3 selectionThatWillBeEdited, IPauseable lockableSelection)
        {
            if (selectionThatWillBeEdited == null)
            {
                throw new ArgumentNullException(nameof(selectionThatWillBeEdited));
            }

            if (lockableSelection == null)
            {
                throw new ArgumentNullException(nameof(lockableSelection));
            }

            editedSelection = selectionThatWillBeEdited;
            this.lockableSelection = lockableSelection;
        }

        public void Reset()
        {
            // Value is read at call time, so each Reset copies the latest locked value rather than
            // one captured at construction.
            editedSelection.Assign(lockableSelection.Value);
        }

        private readonly IValueHolder3 editedSelection;
        private readonly IPauseable lockableSelection;
    }
}
