/*
 * Builds the legend view from the color legend and frame controllers, then ties the view's empty
 * flag to whether an object is selected. All five dependencies are checked before any is used. The
 * legend and the frame are fetched once during construction, while the empty flag is refreshed on
 * every selection change.
 */
namespace Licensing
{
    using System.ComponentModel.Composition;
    using s4fgi;
    using global::Geometry;

    [Export]
    internal class LegendPresenter : IBoxedRead
    {
        private readonly LegendUi ui;
        private readonly IValueHolder3 selectedObject;
        private readonly RemovedItemsUnlocker removedItemsUnlocker;
        public LegendPresenter(LegendUi ui,
            IObjectProvider colorLegendController,
            IObjectScope frameController,
            IValueHolder3 selectedObject,
            RemovedItemsUnlocker removedItemsUnlocker)
        {
            Validate(ui,
                colorLegendController,
                frameController,
                selectedObject,
                removedItemsUnlocker);
            this.selectedObject = selectedObject;
            this.removedItemsUnlocker = removedItemsUnlocker;
            this.selectedObject.ValueChanged += this.OnSelectedObjectChanged;
            ui.SetLegend(colorLegendController.GetValue());
            ui.SetFrame(frameController.Fetch());
            this.ui = ui;
            // Sets the initial flag; without this call the view would show no empty state until
            // the first selection change.
            this.UpdateEmptyState();
        }
        private static void Validate(LegendUi ui,
            IObjectProvider colorLegendController,
            IObjectScope frameController,
            IValueHolder3 selectedObject,
            RemovedItemsUnlocker removedItemsUnlocker)
        {
            ArgumentGuard.ThrowIfNullNamed(ui,
                nameof(ui));
            ArgumentGuard.ThrowIfNullNamed(colorLegendController,
                nameof(colorLegendController));
            ArgumentGuard.ThrowIfNullNamed(frameController,
                nameof(frameController));
            ArgumentGuard.ThrowIfNullNamed(selectedObject,
                nameof(selectedObject));
            ArgumentGuard.ThrowIfNullNamed(removedItemsUnlocker,
                nameof(removedItemsUnlocker));
        }
        public object View => this.ui;
        /// <summary>
        /// The passed value is ignored, and the state is re-read from the holder instead.
        /// </summary>
        private void OnSelectedObjectChanged(object value)
        {
            this.UpdateEmptyState();
        }
        private void UpdateEmptyState()
        {
            // Only a null selection counts as empty; any other value shows the legend content.
            this.ui.SetEmpty(this.selectedObject.Value == null);
        }
    }
}
