/*
 * Keeps a selection view's Locked flag equal to a pausable selection's IsPaused flag. The view
 * comes from the factory and is seeded from IsPaused; value and pause changes then refresh Locked,
 * and the view's Toggled event writes Locked back into IsPaused. Items come straight from the
 * view.
 */
namespace Licensing
{
    using System.Collections.Generic;
    using s4fgi;
    using global::Geometry;

    internal partial class SelectionSyncController : IObjectSource
    {
        /// <summary>
        /// The chosen state lives in both the view's Locked flag and the IsPaused flag of
        /// lockableSelection; each change on one side is copied to the other.
        /// </summary>
        private readonly SelectionView selectionView;
        private readonly IBinderFactory labelService;
        private readonly IPauseable lockableSelection;
        private IKeyedBinding currentLabel;
        public SelectionSyncController(IPauseable lockableSelection,
            s4fgi.ViewFactory viewFactory,
            IBinderFactory labelService)
        {
            ArgumentGuard.ThrowIfNullNamed(lockableSelection, nameof(lockableSelection));
            ArgumentGuard.ThrowIfNullNamed(viewFactory, nameof(viewFactory));
            ArgumentGuard.ThrowIfNullNamed(labelService, nameof(labelService));
            this.lockableSelection = lockableSelection;
            this.selectionView = viewFactory.CreateSelectionView();
            this.labelService = labelService;
            // Seeding before subscribing makes the view correct before any event fires.
            this.selectionView.Locked = this.lockableSelection.IsPaused;
            // A value change also resyncs Locked; the new value itself is discarded.
            this.lockableSelection.ValueChanged += value => this.UpdateView();
            this.lockableSelection.PausedChanged += this.UpdateView;
            // If PausedChanged fires in response to a toggle, UpdateView writes back the value
            // just copied, so the echo leaves both flags equal.
            this.selectionView.Toggled += this.UpdateSelection;
        }
        public IEnumerable<object> GetItems()
        {
            return this.selectionView.GetItems();
        }
        private IKeyedBinding CreateLabel(object item)
        {
            return this.labelService.Label(item);
        }
        private void UpdateView()
        {
            this.selectionView.Locked = this.lockableSelection.IsPaused;
        }
        private void UpdateSelection()
        {
            this.lockableSelection.IsPaused = this.selectionView.Locked;
        }
    }
}
