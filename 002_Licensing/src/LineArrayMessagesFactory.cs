/*
 * Exported factory that builds the messages for a line array. It merges the array's legacy segment
 * messages with the notifications of plugin instances registered under the array's Store text,
 * then wraps the merge in the injected sorting decorator.
 */
using System.ComponentModel.Composition;
using Geometry;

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
            ArgumentGuard.ThrowIfNullNamed(unitSystem, nameof(unitSystem));
            ArgumentGuard.ThrowIfNullNamed(pluginInstanceStore, nameof(pluginInstanceStore));
            ArgumentGuard.ThrowIfNullNamed(sortedMessagesDecoratorFactory, nameof(sortedMessagesDecoratorFactory));

            _unitSystem = unitSystem;
            _pluginInstanceStore = pluginInstanceStore;
            _sortedMessagesDecoratorFactory = sortedMessagesDecoratorFactory;
        }

        public IDisposableSource CreateLineArrayMessages(IEditableSoundSource lineArray)
        {
            // The CombinedMessages owns both providers and disposes them when it is disposed. It
            // also re-merges whenever the Host of the injected device source raises Changed.
            CombinedMessages combinedMessages = new CombinedMessages(new IDisposableSource[]
            {
                new LegacySoundSourceMessages(lineArray),
                new PluginNotificationMessages(lineArray.Store.ToString(), _pluginInstanceStore),
            }, _unitSystem.Host);

            return _sortedMessagesDecoratorFactory.CreateSortedMessages(combinedMessages);
        }
    }
}
