using System.ComponentModel.Composition;
using Validation;

namespace Licensing
{
    [Export]
    internal class LineArrayMessagesFactory : IBuilderF
    {
        private readonly IDeviceSource _unitSystem;
        private readonly IPluginRegistry _pluginInstanceStore;
        private readonly IBuilderA _sortedMessagesDecoratorFactory;

        public LineArrayMessagesFactory(
            IDeviceSource unitSystem,
            IPluginRegistry pluginInstanceStore,
            IBuilderA sortedMessagesDecoratorFactory)
        {
            ArgumentGuard.NotNull(unitSystem, nameof(unitSystem));
            ArgumentGuard.NotNull(pluginInstanceStore, nameof(pluginInstanceStore));
            ArgumentGuard.NotNull(sortedMessagesDecoratorFactory, nameof(sortedMessagesDecoratorFactory));

            _unitSystem = unitSystem;
            _pluginInstanceStore = pluginInstanceStore;
            _sortedMessagesDecoratorFactory = sortedMessagesDecoratorFactory;
        }

        /// <summary>
        /// Combines the line array's own messages with the plugin notifications for its key, and
        /// then sorts the result by severity.
        /// </summary>
        public IDisposableSource CreateLineArrayMessages(IEditableSoundSource lineArray)
        {
            CombinedMessages combinedMessages = new CombinedMessages(new IDisposableSource[]
            {
                new LegacySoundSourceMessages(lineArray),
                new PluginNotificationMessages(lineArray.Key.ToString(), _pluginInstanceStore),
            }, _unitSystem.Host);

            return _sortedMessagesDecoratorFactory.CreateSortedMessages(combinedMessages);
        }
    }
}
