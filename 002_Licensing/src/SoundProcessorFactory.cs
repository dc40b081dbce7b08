/*
 * Hands out a new LevelDistributionCalculator on every GetLookup call; nothing is cached.
 */
using S4.Core.Data.Objects;
using S4.SignalNetwork.Objects.Interfaces;

namespace Licensing
{
    public class SoundProcessorFactory : ILookupProvider
    {
        public ILevelCalculator GetLookup()
        {
            return new LevelDistributionCalculator();
        }
    }
}
