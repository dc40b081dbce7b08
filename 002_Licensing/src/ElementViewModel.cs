/*
 * Binds one playback element to a config view resolved from the service locator, keyed by the
 * element's position index. The constructor pushes the element's name and clock to the view and
 * keeps them current through ElementChanged. A configuration chosen in the view is written back to
 * the element's clock through the undo/redo worker. SetElement swaps the observed element without
 * recreating the view. Detach removes both handlers and has to be called before the object is
 * dropped, so neither event keeps calling it.
 */
namespace Licensing
{
    using s4fgi;
    using Signals;
    using s4sogll;

    internal class ElementViewModel
    {
        private readonly int index;
        private readonly Persistence2.IWorker undoRedoHandler;
        private IPlaybackState element;
        private readonly IElementConfigView configService;

        public ElementViewModel(IPlaybackState element, int index, Persistence2.IWorker undoRedoHandler)
        {
            this.index = index;
            this.undoRedoHandler = undoRedoHandler;
            this.element = element;
            this.element.ElementChanged += this.OnElementChanged;
            this.configService = ServiceLocator.GetContainer().Resolve(typeof(IElementConfigView)) as IElementConfigView;
            this.ConfigService.SetLabel(this.index, this.element.Name);
            this.ConfigService.SetInputConfiguration(this.element.Clock);
            ConfigService.ConfigurationChosen += OnConfigNameChanged;
        }

        private void OnConfigNameChanged(string name)
        {
            // The clock write is wrapped in a lambda and passed to the undo/redo worker's Schedule
            // instead of being set here.
            this.undoRedoHandler.Schedule(
                () =>
                {
                    this.element.Clock.SelectedName = name;
                });
        }

        public IElementConfigView ConfigService
        {
            get
            {
                return this.configService;
            }
        }

        public void SetElement(IPlaybackState element)
        {
            // If the same instance is passed again, the method returns early, so the handler is
            // not removed and re-added and unchanged data is not pushed again.
            if (this.element == element)
            {
                return;
            }

            // The handler is removed from the old element first, so its later changes no longer
            // relabel this view.
            this.element.ElementChanged -= this.OnElementChanged;
            this.element = element;
            this.element.ElementChanged += this.OnElementChanged;
            this.ConfigService.SetLabel(this.index, this.element.Name);
            this.ConfigService.SetInputConfiguration(this.element.Clock);
        }

        public void Detach()
        {
            this.ConfigService.ConfigurationChosen -= this.OnConfigNameChanged;
            this.element.ElementChanged -= this.OnElementChanged;
        }

        /// <summary>
        /// Other properties are ignored, and each handled case refreshes only the part of the view
        /// that depends on it.
        /// </summary>
        private void OnElementChanged(BRASATRA.Focus.Model.SoundSources.Linearray.ElementProperty property)
        {
            if (property == BRASATRA.Focus.Model.SoundSources.Linearray.ElementProperty.BoxTypeLabel)
            {
                this.ConfigService.SetLabel(this.index, this.element.Name);
                return;
            }

            if (property == BRASATRA.Focus.Model.SoundSources.Linearray.ElementProperty.InputConfig)
            {
                this.ConfigService.SetInputConfiguration(this.element.Clock);
                return;
            }
        }
    }
}
