/*
 * Labels panel models by their Name through a DelegatingLabel that follows the panel's NameChanged
 * event. Create and Label return the same binding.
 */
namespace Licensing {
internal class DelegatingEventLabeler : LabelerBase<IPanelModel>, IBinder<IPanelModel> {


    protected override IKeyedBinding Label(IPanelModel panel) {
        return new DelegatingLabel(() => panel.Name,
            eventHandler => panel.NameChanged += eventHandler,
            eventHandler => panel.NameChanged -= eventHandler);
    }


    public IKeyedBinding Create(IPanelModel panel) {
        return Label(panel);
    }

}

}
