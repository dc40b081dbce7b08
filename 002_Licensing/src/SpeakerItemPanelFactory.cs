/*
 * Factories that store their injected dependencies and pass them into a new object on each call:
 * item panel controllers, selection sync controllers and progress estimators. SystemClock supplies
 * the current local time.
 */
using s4sy;
using BRASATRA.Sync.UI.Interfaces;
using Geometry;
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export]
    class SpeakerItemPanelFactory
        : s4synui.IItemPanelControllerFactory
    {
        private readonly s4syui.IItemPanelViewFactory itemPanelViewFactory;
        private readonly IEntryProvider pluginInfoGenerator;

        /// <summary>
        /// Nothing is checked here; SpeakerItemPanel's constructor rejects a null view factory or
        /// generator only when a panel is created.
        /// </summary>
        public SpeakerItemPanelFactory(s4syui.IItemPanelViewFactory itemPanelViewFactory, IEntryProvider pluginInfoGenerator)
        {
            this.itemPanelViewFactory = itemPanelViewFactory;
            this.pluginInfoGenerator = pluginInfoGenerator;
        }

        public s4synui.IItemPanelController CreateItemPanelController(IQueryResult item, s4synui.ISelection model)
        {
            // Each call builds a new panel. Disposing it removes its SelectionChanged subscription
            // on the model.
            return new SpeakerItemPanel(item, itemPanelViewFactory, model, pluginInfoGenerator);
        }
    }

    [Export]
    class AudienceProfileViewFactory
        : IResolver
    {
        private readonly IBinderFactory binderFactory;
        private readonly s4fgi.ViewFactory viewFactory;

        public AudienceProfileViewFactory(IBinderFactory binderFactory, s4fgi.ViewFactory viewFactory)
        {
            this.binderFactory = binderFactory;
            this.viewFactory = viewFactory;
        }

        public IObjectSource CreateProfileView(IPauseable source)
        {
            // A new controller is built per call, sharing this factory's view and binder
            // factories.
            return new SelectionSyncController(source, viewFactory, binderFactory);
        }
    }

    class ProgressBarViewFactory
        : IResolverFactory
    {
        private readonly s4fgi.GuiFramework guiFramework;
        private readonly s4fgi.IProgressBarViewFactory progressBarFactory;

        public ProgressBarViewFactory(s4fgi.IProgressBarViewFactory progressBarFactory, s4fgi.GuiFramework guiFramework)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(progressBarFactory, "progressBarFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(guiFramework, "guiFramework");

            this.progressBarFactory = progressBarFactory;
            this.guiFramework = guiFramework;
        }

        public IBoxed CreateProgressBar(IMeterSource meterSource)
        {
            // Each estimator gets a fresh progress bar view and clock, but they all share the one
            // framework instance.
            return new ProgressEstimator(meterSource, progressBarFactory.CreateView(), guiFramework, new SystemClock());
        }
    }

    class SystemClock : ITimestamped
    {
        /// <summary>
        /// Local time rather than UTC, so readings can jump at daylight-saving changes.
        /// </summary>
        public System.DateTime Now => System.DateTime.Now;
    }
}
