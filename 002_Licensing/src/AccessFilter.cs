/*
 * Decides permissions for a sound source item and is exported for composition; write needs a
 * parent and Playing mode, while read is delegated to the injected token matcher.
 */
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export]
    internal class AccessFilter : IPermissionCheck
    {

        private readonly ITokenMatcher tokenMatcher;

        public AccessFilter(ITokenMatcher matcher)
        {
            tokenMatcher = matcher;
        }

        public bool CanWrite(ISoundSourceItem item)
        {
            return item.Parent != null && item.Mode == TransportState.Playing;
        }

        public bool CanRead(ISoundSourceItem item)
        {
            return tokenMatcher.HasFeature(item.Label2, FeatureFlags.Bit0);
        }

        public bool CanDelete(ISoundSourceItem item)
        {
            // Both checks must pass, and because && short-circuits, the matcher is not queried
            // when CanWrite fails.
            return CanWrite(item) && CanRead(item);
        }

    }
}
