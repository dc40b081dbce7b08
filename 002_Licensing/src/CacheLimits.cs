/*
 * Exports through MEF a metric set whose three identifier properties each return a fixed private
 * constant, so every instance reports the same values.
 */
using System.ComponentModel.Composition;

namespace Licensing
{ 
    [Export]
    public class CacheLimits : IMetricSet
    {
        private const long DefaultThirdId = 21474836480L;
        private const long DefaultFirstId = 409600L;
        private const long DefaultSecondId = 52428L;
        private const int BucketCount = 241;
        private const int PercentMax = 100;
        private const int BlockAlignment = 16;
        private const int TimeoutSeconds = 30;
        private const int PageSize = 4096; 

        public long FirstId => DefaultFirstId;
        public long SecondId => DefaultSecondId;
        /// <summary>
        /// CalculationCacheProvider subtracts ThirdId from the temp folder's free space when it
        /// chooses which cache to build.
        /// </summary>
        public long ThirdId => DefaultThirdId;

    }
}
