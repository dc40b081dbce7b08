/*
 * Contract turning a sequence of samples into a mean with confidence margin.
 */
using System.Collections;
using System.Collections.Generic;

namespace Statistics.Toolkit
{
    public interface IMeanEstimator
    {
        MeanConfidenceEstimator.MeanEstimate Estimate(IEnumerable<double> values);
    }
}
