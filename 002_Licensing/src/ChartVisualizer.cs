/*
 * Connects a chart view model to its GUI and keeps shared section and scale holders in step with
 * it. The constructor checks every dependency, creates one progress gain that the progress bar and
 * the calculation chain share, gives the GUI the chart, toolbars and progress view, and loads the
 * visualizer's elements and editor modes. It then pushes every current value once before
 * subscribing, so the holders are correct before the first event. Afterwards the requested section
 * flows into the visualizer's grid, while viewport and refresh changes flow back out to the
 * shown-section, scaling-factor and screen-ratio holders.
 */
namespace Licensing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using s4dtg;
    using s4dti;
    using s4fgi;
    using global::Geometry;

    internal class ChartVisualizer : IBoxedHandle,
        IDisposable
    {
        /// <summary>
        /// The key is passed to the theme manager exactly as written, so it must match the theme's
        /// entry character for character.
        /// </summary>
        private const string BackgroundColorKey = "Charts_BackroundColor";
        private readonly IScaleNotifier actualScreenRatioOutput;
        private readonly IMotionInput actualScreenScalingFactors;
        private readonly IBoundsProvider actualShownModelSection;
        private readonly IProfileHolder currentCursor;
        private readonly ChartGui gui;
        private readonly IDisposable mappingCalculationChain;
        private readonly IBoundsSource requestedVisibleSection;
        private readonly ThemeManager themeManager;
        private readonly IGridVisualizerFactory visualizer;
        public ChartVisualizer(ChartGui gui,
            IGridVisualizerFactory visualizer,
            IObjectGetter primaryToolbarController,
            IObjectGetter secondaryToolbarController,
            IGainFactory mappingCalculationProgressFactory,
            IResolverFactory mappingCalculationProgressBarControllerFactory,
            IScopeFactory2 mappingCalculationChainFactory,
            IEnumerable<IChartElement> visus,
            IEnumerable<IRouteProvider> editors,
            IBoundsSource requestedVisibleSection,
            IBoundsProvider actualShownModelSection,
            IScaleNotifier actualScreenRatioOutput,
            IMotionInput actualScreenScalingFactors,
            ThemeManager themeManager,
            IProfileHolder currentCursor)
        {
            ArgumentGuard.ThrowIfNullNamed(gui,
                nameof(gui));
            ArgumentGuard.ThrowIfNullNamed(visualizer,
                nameof(visualizer));
            ArgumentGuard.ThrowIfNullNamed(primaryToolbarController,
                nameof(primaryToolbarController));
            ArgumentGuard.ThrowIfNullNamed(secondaryToolbarController,
                nameof(secondaryToolbarController));
            ArgumentGuard.ThrowIfNullNamed(mappingCalculationProgressFactory,
                nameof(mappingCalculationProgressFactory));
            ArgumentGuard.ThrowIfNullNamed(mappingCalculationProgressBarControllerFactory,
                nameof(mappingCalculationProgressBarControllerFactory));
            ArgumentGuard.ThrowIfNullNamed(mappingCalculationChainFactory,
                nameof(mappingCalculationChainFactory));
            ArgumentGuard.ThrowIfNullNamed(visus,
                nameof(visus));
            ArgumentGuard.ThrowIfNullNamed(editors,
                nameof(editors));
            ArgumentGuard.ThrowIfNullNamed(requestedVisibleSection,
                nameof(requestedVisibleSection));
            ArgumentGuard.ThrowIfNullNamed(actualShownModelSection,
                nameof(actualShownModelSection));
            ArgumentGuard.ThrowIfNullNamed(actualScreenRatioOutput,
                nameof(actualScreenRatioOutput));
            ArgumentGuard.ThrowIfNullNamed(themeManager,
                nameof(themeManager));
            ArgumentGuard.ThrowIfNullNamed(actualScreenScalingFactors,
                nameof(actualScreenScalingFactors));
            ArgumentGuard.ThrowIfNullNamed(currentCursor,
                nameof(currentCursor));
            this.themeManager = themeManager;
            this.currentCursor = currentCursor;
            this.visualizer = visualizer;
            this.requestedVisibleSection = requestedVisibleSection;
            this.actualShownModelSection = actualShownModelSection;
            this.actualScreenScalingFactors = actualScreenScalingFactors;
            this.gui = gui;
            this.actualScreenRatioOutput = actualScreenRatioOutput;
            // Both the progress bar and the calculation chain are built from this single gain,
            // which ties the bar to the calculation's progress.
            IGainHandle gain = mappingCalculationProgressFactory.CreateGain();
            IBoxed progressBar = mappingCalculationProgressBarControllerFactory.CreateProgressBar(gain);
            // The chain's handle is kept only so that Dispose can end it.
            this.mappingCalculationChain = mappingCalculationChainFactory.Begin(gain);
            gui.SetChart(visualizer.GetViewModel());
            gui.SetPrimaryToolbar(primaryToolbarController.Get());
            gui.SetSecondaryToolbar(secondaryToolbarController.Get());
            gui.SetProgressView(progressBar.ProgressView);
            // Select is lazy, so each editor's Mode is evaluated only when Initialize enumerates
            // the sequence, and only once.
            this.Initialize(visus,
                editors.Select(editor => editor.Mode()));
            // These calls apply the theme, requested section, shown section, scaling and ratio
            // once, because the handlers only run on later changes.
            this.UpdateBackgroundColor();
            this.OnRequestedSectionChanged();
            this.OnShownSectionChanged();
            this.OnScalingChanged();
            this.UpdateScreenRatio();
            // Subscribing last means none of the initial calls above are repeated by events raised
            // during setup.
            this.Subscribe();
        }
        public void Dispose()
        {
            // Removes what Subscribe added. The ViewModeChanged handler added in Initialize is
            // removed here as well.
            this.mappingCalculationChain.Dispose();
            this.currentCursor.ViewModeChanged -= this.OnViewModeChanged;
            this.themeManager.ThemeChanged -= this.UpdateBackgroundColor;
            this.requestedVisibleSection.Bounds.Changed -= this.OnRequestedSectionChanged;
            this.visualizer.Viewport.Changed -= this.OnShownSectionChanged;
            this.visualizer.Refreshed -= this.OnScalingChanged;
        }
        public object Content => this.gui.GetView();
        private void UpdateScreenRatio()
        {
            // Viewport size in model units is scaled by Right and Bottom before dividing: a 20×10
            // viewport with Right 2 and Bottom 1 gives 40 / 10 = 4. If the scaled height is zero,
            // the double division gives infinity or NaN instead of throwing.
            double width = this.visualizer.Viewport.Max.X - this.visualizer.Viewport.Min.X;
            double height = this.visualizer.Viewport.Max.Y - this.visualizer.Viewport.Min.Y;
            width *= this.visualizer.Right;
            height *= this.visualizer.Bottom;
            this.actualScreenRatioOutput.Scale = width / height;
        }
        private void Initialize(IEnumerable<IChartElement> visus,
            IEnumerable<PointerInfo> editors)
        {
            // An empty sequence leaves the visualizer's existing nodes in place instead of
            // replacing them with nothing.
            if (visus.Any())
            {
                this.visualizer.ReplaceNodes(visus);
            }
            foreach (PointerInfo editor in editors)
            {
                this.visualizer.AddElement(editor);
            }

            this.visualizer.AutoRefresh = true;
            this.visualizer.Background = s4dtg.Brush.Center;
            this.visualizer.Anchor = AlignmentKind.Stretch;
            this.visualizer.Margins = new RenderStyle(0.01,
                0.01,
                0.01,
                0.01);
            // The current view mode is applied before subscribing, so the visualizer starts in
            // step with the cursor.
            this.visualizer.ApplyChange(this.currentCursor.ViewMode);
            this.currentCursor.ViewModeChanged += this.OnViewModeChanged;
        }
        private void Subscribe()
        {
            this.themeManager.ThemeChanged += this.UpdateBackgroundColor;
            this.requestedVisibleSection.Bounds.Changed += this.OnRequestedSectionChanged;
            this.visualizer.Viewport.Changed += this.OnShownSectionChanged;
            this.visualizer.Refreshed += this.OnScalingChanged;
        }
        private void OnScalingChanged()
        {
            // The factors are reciprocals of the visualizer's values: Right 0.5 gives ScaleX 2.
            this.actualScreenScalingFactors.ScaleX = 1.0d / this.visualizer.Right;
            this.actualScreenScalingFactors.ScaleY = 1.0d / this.visualizer.Bottom;
            // Right and Bottom also feed the screen ratio, so it is recomputed after every
            // refresh.
            this.UpdateScreenRatio();
        }
        private void OnShownSectionChanged()
        {
            // The shown-section holder mirrors the visualizer's viewport, so other parts read the
            // section that is actually displayed.
            this.actualShownModelSection.Bounds.Set(this.visualizer.Viewport.Min,
                this.visualizer.Viewport.Max);
            this.UpdateScreenRatio();
        }
        private void OnRequestedSectionChanged()
        {
            // This direction is one way: the requested section drives the grid, and nothing here
            // writes back to it.
            this.visualizer.Grid.Set(this.requestedVisibleSection.Bounds.Min,
                this.requestedVisibleSection.Bounds.Max);
        }
        private void UpdateBackgroundColor()
        {
            this.visualizer.Palette = this.themeManager.GetColor(ChartVisualizer.BackgroundColorKey);
        }
        private void OnViewModeChanged()
        {
            this.visualizer.ApplyChange(this.currentCursor.ViewMode);
        }
    }
}
