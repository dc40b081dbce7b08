/*
 * Creates mean estimators fixed to one confidence level at construction.
 */
namespace Statistics.Toolkit
{
    public interface IMeanEstimatorFactory
    {
        IMeanEstimator CreateEstimator(double confidenceLevel);
    }
}
