/*
 * Hands out one key-value adapter, created from the controller at construction, and only for the
 * plugin id it was built for.
 */
namespace Licensing
{
    internal class SecondaryPropertiesAdapter : IQueryFactory2
    {
        private readonly IKeyValue adapter;
        private readonly object pluginId;

        public SecondaryPropertiesAdapter(BRASATRA.Plugin.SecondaryProperties.ISecondaryPropertiesController controller, object pluginId, ISecondaryPropertiesHandler adapterFactory)
        {
            s4ut.ArgumentGuard.ThrowIfNullNamed(controller, "plugin");
            s4ut.ArgumentGuard.ThrowIfNullNamed(pluginId, "pluginId");
            s4ut.ArgumentGuard.ThrowIfNullNamed(adapterFactory, "adapterFactory");
            this.pluginId = pluginId;
            adapter = adapterFactory.CreateController(controller);
        }

        public s4co.Optional<IKeyValue> GetAdapterFor(object id)
        {
            // Both ids are typed object, so == compares references; an equal but distinct string
            // or a separately boxed value gets None.
            if (id == pluginId)
            {
                return new s4co.Optional<IKeyValue>(adapter);
            }
            return s4co.Optional<IKeyValue>.None();
        }
    }
}
