/*
 * Keeps one subscription per sound source item: Open creates it on the first request and returns
 * the same one afterwards. The callback given to the item's Schedule removes the entry and
 * disposes the subscription, so a later Open builds a new one.
 */
using System.Collections.Generic;
namespace Licensing
{
using System.ComponentModel.Composition;
using S4.Core;
using AudioCoverage;
[Export]
internal class ResultCache : IOpener
{
private readonly Dictionary<ISoundSourceItem, ISubscription2> subscriptions = new Dictionary<ISoundSourceItem, ISubscription2>();
public ISubscription2 Open(ISoundSourceItem item)
{
if (!subscriptions.ContainsKey(item))
{
subscriptions.Add(item, CreateSubscription(item));
}

return subscriptions[item];
}

private ISubscription2 CreateSubscription(ISoundSourceItem item)
{
SoundSourceSubscription subscription = new SoundSourceSubscription(item);
item.Schedule(delegate
{
subscriptions.Remove(item);
subscription.Dispose();
});
return subscription;
}
}
}
