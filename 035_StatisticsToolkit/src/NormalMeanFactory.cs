/*
 * Supplies normal-quantile mean estimators through the factory interface, passing the confidence
 * level unchanged.
 */
using S4.Core;

namespace Statistics.Toolkit
{
    [Factory]
    public class NormalMeanFactory : IMeanEstimatorFactory
    {
        public IMeanEstimator CreateEstimator(double confidenceLevel)
        {
            return new MeanConfidenceEstimator(confidenceLevel);
        }
    }
}
