/*
 * Two-way binding between one checkable state and a fixed group of flags. The state is checked
 * exactly when every flag in the group is in the flag filter. Checking it adds the whole group,
 * and unchecking it removes the whole group.
 */
using BRASATRA.Sync.UI.Interfaces;
using System.Linq;

namespace App.Ui
{
    public class ItemSelectionSync : ISelectionBinding
    {
        private readonly IFlagSelectionState selectionState;
        private readonly Flag[] flags;
        private readonly IFlagFilter flagFilter;

        public ItemSelectionSync(System.Collections.Generic.IEnumerable<Flag> flags, IFlagFilter flagFilter, IFlagSelectionState selectionState)
        {
            // Copied to an array, so later changes to the caller's sequence do not alter the
            // group.
            this.flags = flags.ToArray();
            this.flagFilter = flagFilter;
            this.selectionState = selectionState;
            this.selectionState.StateChanged += on_filtered_changed;
            this.flagFilter.FlagsChanged += on_filter_changed;
            on_filter_changed();
        }

        public object oxjm => selectionState.ViewHost;

        /// <summary>
        /// All() is true for an empty group, so an empty group always shows as checked.
        /// </summary>
        private bool all_flags_filtered => flags.All(contained_in_flag_filter);

        private void on_filter_changed() => selectionState.IsChecked = all_flags_filtered;

        private void on_filtered_changed()
        {
            // Only a mismatch between the check state and the filter changes the filter, so a
            // state set by on_filter_changed adds or removes nothing.
            if (selectionState.IsChecked && !all_flags_filtered)
                add_flags_in_flag_filter();
            else if (selectionState.IsChecked == false && all_flags_filtered)
                remove_flags_in_flag_filter();
        }

        private void add_flags_in_flag_filter()
        {
            foreach (var flag in flags)
                flagFilter.AddFlag(flag);
        }

        private void remove_flags_in_flag_filter()
        {
            foreach (var flag in flags)
                flagFilter.RemoveFlag(flag);
        }

        private bool contained_in_flag_filter(Flag flag) => flagFilter.Flags.Contains(flag);
    }
}
