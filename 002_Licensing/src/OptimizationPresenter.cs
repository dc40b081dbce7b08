/*
 * Runs a dialog that lets the user choose which parts of a snapshot are copied onto a set of
 * targets. The constructor loads the stored flags into a new view and wires its events. View edits
 * stay in the view until Apply, which copies them back into the shared flags object, passes
 * snapshot, targets and flags to the batch writer, and closes. Reset loads the factory defaults
 * into the view only. The attention indicator is re-evaluated from the view's current values, and
 * TlttEnabled counts only when settings replacement is available.
 */
namespace Licensing
{
    using System.Collections.Generic;
    using s4fgi;

    internal class OptimizationPresenter
    {
        private readonly bool settingsReplaceAvailable;
        private readonly ICopyFlagsView view;
        private readonly IExtendedFlagSet flags;
        private readonly IBatchWriter batchWriter;
        private readonly ISnapshot snapshot;
        private readonly IEnumerable<ISnapshotWriter> targets;
        private readonly IExtendedFlagSet defaults;

        internal OptimizationPresenter(ICopyFlagsViewFactory viewFactory, ISnapshot snapshot, IEnumerable<ISnapshotWriter> targets, IExtendedFlagSet flags, ISnapshotFactory snapshotFactory, IBatchWriter batchWriter, bool settingsReplaceAvailable)
        {
            // The defaults are created once here and reused by every reset.
            this.defaults = snapshotFactory.CreateDefault();
            this.flags = flags;
            this.batchWriter = batchWriter;
            this.snapshot = snapshot;
            this.targets = targets;
            this.settingsReplaceAvailable = settingsReplaceAvailable;

            this.view = viewFactory.CreateView();
            this.view.ApplyRequested += OnApply;
            this.view.SelectionChanged += OnSelectionChanged;
            this.view.ResetRequested += ResetToDefaults;
            this.view.CloseRequested += Close;

            if (this.settingsReplaceAvailable) this.view.ShowReplaceOption();
            else this.view.HideReplaceOption();

            // At open, attention is computed from the stored flags. After that, OnSelectionChanged
            // recomputes it from the view.
            if (OptimizationStateEvaluator.RequiresAttention(this.flags, this.settingsReplaceAvailable)) this.view.ShowAttention();
            else this.view.HideAttention();

            this.view.IsVisible = this.flags.IsVisible;
            this.view.CopyAttributeB = this.flags.CopyAttributeB;
            this.view.CopyAttributeC = this.flags.CopyAttributeC;
            this.view.CopyPositionX = this.flags.CopyPositionX;
            this.view.CopyPositionY = this.flags.CopyPositionY;
            this.view.IsSelected = this.flags.IsSelected;
            this.view.TloEnabled = this.flags.TloEnabled;
            this.view.TltpEnabled = this.flags.TltpEnabled;
            this.view.TltqEnabled = this.flags.TltqEnabled;
            this.view.TltrEnabled = this.flags.TltrEnabled;
            this.view.TltsEnabled = this.flags.TltsEnabled;
            // When replacement is unavailable, the view's TlttEnabled is left untouched, and
            // StoreFlags does not write it back either, so the stored value survives.
            if (this.settingsReplaceAvailable) this.view.TlttEnabled = this.flags.TlttEnabled;
            this.view.TltuEnabled = this.flags.TltuEnabled;
        }

        public void Refresh()
        {
            this.view.RefreshView();
        }

        private void ResetToDefaults()
        {
            this.view.IsVisible = this.defaults.IsVisible;
            this.view.CopyAttributeB = this.defaults.CopyAttributeB;
            this.view.CopyAttributeC = this.defaults.CopyAttributeC;
            this.view.CopyPositionX = this.defaults.CopyPositionX;
            this.view.CopyPositionY = this.defaults.CopyPositionY;
            this.view.IsSelected = this.defaults.IsSelected;
            this.view.TloEnabled = this.defaults.TloEnabled;
            this.view.TltpEnabled = this.defaults.TltpEnabled;
            this.view.TltqEnabled = this.defaults.TltqEnabled;
            this.view.TltrEnabled = this.defaults.TltrEnabled;
            // TlttEnabled is set from the defaults whether or not replacement is available. When
            // it is unavailable, StoreFlags ignores this value.
            this.view.TlttEnabled = this.defaults.TlttEnabled;
            this.view.TltsEnabled = this.defaults.TltsEnabled;
            this.view.TltuEnabled = this.defaults.TltuEnabled;
        }

        private void Close()
        {
            this.view.CloseView();
        }

        private void OnApply()
        {
            // The flags are stored before the write, so the batch writer sees the user's choices.
            // The shared flags object is changed in place, so the choices stay with whoever holds
            // it.
            this.StoreFlags();
            this.batchWriter.WriteBatch(this.snapshot, this.targets, this.flags, this.settingsReplaceAvailable);
            this.Close();
        }

        private void OnSelectionChanged()
        {
            // A throwaway FlagSet2 captures the view's current values, so the check runs without
            // altering the stored flags before Apply.
            if (OptimizationStateEvaluator.RequiresAttention(new FlagSet2(this.view.IsVisible, this.view.CopyAttributeB, this.view.CopyAttributeC, this.view.CopyPositionX, this.view.CopyPositionY, this.view.IsSelected, this.view.TloEnabled, this.view.TltpEnabled, this.view.TltqEnabled, this.view.TltrEnabled, this.view.TlttEnabled, this.view.TltsEnabled, this.view.TltuEnabled), this.settingsReplaceAvailable))
            {
                this.view.ShowAttention();
            }
            else
            {
                this.view.HideAttention();
            }
        }

        private void StoreFlags()
        {
            this.flags.IsVisible = this.view.IsVisible;
            this.flags.CopyAttributeB = this.view.CopyAttributeB;
            this.flags.CopyAttributeC = this.view.CopyAttributeC;
            this.flags.CopyPositionX = this.view.CopyPositionX;
            this.flags.CopyPositionY = this.view.CopyPositionY;
            this.flags.IsSelected = this.view.IsSelected;
            this.flags.TloEnabled = this.view.TloEnabled;
            this.flags.TltpEnabled = this.view.TltpEnabled;
            this.flags.TltqEnabled = this.view.TltqEnabled;
            this.flags.TltrEnabled = this.view.TltrEnabled;
            if (this.settingsReplaceAvailable) this.flags.TlttEnabled = this.view.TlttEnabled;
            this.flags.TltsEnabled = this.view.TltsEnabled;
            this.flags.TltuEnabled = this.view.TltuEnabled;
        }
    }
}
