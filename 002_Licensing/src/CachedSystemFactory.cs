/*
 * Wraps another shape parser and remembers each parsed License under the CRC-64 of its input
 * bytes, so repeated parses of the same data reuse the first result.
 */
using eaba;
using S4.Core;
using S4.Core.Data.Objects;
using Geometry;

namespace Licensing
{
    [PluginExport]
    internal class CachedSystemFactory
        :
            IShapeParser
    {
        private readonly IShapeParser innerParser;
        private readonly ConcurrentCache<ulong, License> cache;

        public CachedSystemFactory(IShapeParser innerParser)
        {
            ArgumentGuard.ThrowIfNullNamed(innerParser, "genSystemFactory");
            this.innerParser = innerParser;
            cache = new ConcurrentCache<ulong, License>();
        }

        public License ParseShape(byte[] data)
        {
            // Inputs are identified only by this checksum; the byte arrays themselves are neither
            // kept nor compared.
            ulong checksum = Crc64Extensions.ComputeCrc64(data);
            Optional<License> cached = cache.TryGet(checksum);
            if (cached.HasValue)
            {
                return cached.Value;
            }
            License parsed = innerParser.ParseShape(data);
            cache.Add(checksum, parsed);
            return parsed;
        }
    }
}
