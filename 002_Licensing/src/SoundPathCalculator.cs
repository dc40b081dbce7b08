/*
 * Computes the direct sound of a source at every mapping point in three stages.
 * CalculateDriverSpectra asks the source for one GeometryBatch per driver. CombineDrivers then
 * forms, for each point, the sum over drivers of each driver's transfer function times its batch
 * channel, plus the earliest arrival time. ApplyCalculationFrequencyScale finally adds a filtered
 * spectrum per point on the calculation frequency scale. Driver index i links Sources, the
 * transfer function list and the output delay list; point index j links the mapping points with
 * each batch's Channels and Values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using s3;
using S4.Core;
using Signals;
using ProcessorArrays;

namespace Licensing
{
  class SoundPathCalculator : ISolver
  {
    private readonly IFormulaEvaluator radiationCalculator;

    public SoundPathCalculator(IFormulaEvaluator radiationCalculator)
    {
      this.radiationCalculator = radiationCalculator;
    }

    public SpectrumResult Solve(
      ISourceGroup acousticSource,
      IList<Sample> mappingPoints,
      SignalContext systemDefinitionFrequencyScale,
      IList<TransferFunction> systemDefinitionTransferFunctions,
      IList<double> systemDefinitionTimeDelayOutputs,
      AirMedium environmentOrigin,
      SignalContext acousticSourceCalculationFrequencyScale)
    {
      var internalResult = CalculateDriverSpectra(acousticSource, mappingPoints, systemDefinitionFrequencyScale, environmentOrigin);
      var calculationResult = CombineDrivers(mappingPoints, systemDefinitionFrequencyScale, systemDefinitionTransferFunctions, systemDefinitionTimeDelayOutputs, internalResult);
      // Fills FilteredTransferFunctions on calculationResult. TransferFunctions and Delays keep
      // the values set by CombineDrivers.
      this.ApplyCalculationFrequencyScale(acousticSourceCalculationFrequencyScale, calculationResult);

      return calculationResult;
    }

    private void ApplyCalculationFrequencyScale(SignalContext acousticSourceCalculationFrequencyScale, SpectrumResult calculationResult)
    {
      calculationResult.FilteredTransferFunctions = calculationResult.TransferFunctions.Select(transferFunction =>
      {
        // The level spectrum (magnitudes) of the point's complex sum.
        var filtered = new FilteredSpectrum(transferFunction);
        // Conversion runs only when the spectrum's frequency context differs from the calculation
        // scale; a matching spectrum is used as built.
        if (!filtered.Context.Matches(acousticSourceCalculationFrequencyScale))
        {
          filtered = this.radiationCalculator.Multiply(filtered, acousticSourceCalculationFrequencyScale);
        }
        return filtered;
      }).ToList();
    }

    private static SpectrumResult CombineDrivers(IList<Sample> mappingPoints, SignalContext systemDefinitionFrequencyScale, IList<TransferFunction> systemDefinitionTransferFunctions, IList<double> systemDefinitionTimeDelayOutputs, List<GeometryBatch> angularLevelSpectra)
    {
      var outputTimeDelays = new List<double>();
      var transferFunctions = new List<TransferFunction>();
      // One delay and one transfer function are added per point, so both result lists line up with
      // mappingPoints by index.
      for (int i = 0; i < mappingPoints.Count(); i++)
      {
        var time_delay = GetMinimumTimeDelay(systemDefinitionTransferFunctions, systemDefinitionTimeDelayOutputs, angularLevelSpectra, i);
        outputTimeDelays.Add(time_delay);
        var transferFunction = SumTransferFunction(systemDefinitionFrequencyScale, systemDefinitionTransferFunctions, angularLevelSpectra, i);
        transferFunctions.Add(transferFunction);
      }
      SpectrumResult calculationResult = new SpectrumResult();
      calculationResult.Delays = outputTimeDelays;
      calculationResult.TransferFunctions = transferFunctions;
      return calculationResult;
    }

    private static TransferFunction SumTransferFunction(SignalContext systemDefinitionFrequencyScale, IList<TransferFunction> systemDefinitionTransferFunctions, List<GeometryBatch> angles, int mappingPointIndex)
    {
      var tfresult = new TransferFunction(systemDefinitionFrequencyScale);
      // The loop runs over the system transfer functions, so angles needs at least that many
      // batches, one per driver in the same order.
      for (int driverIndex = 0; driverIndex < systemDefinitionTransferFunctions.Count; driverIndex++)
      {
        TransferFunction tfPerDriver = new TransferFunction(systemDefinitionTransferFunctions[driverIndex]);
        var spec = angles[driverIndex];

        // For point j with two drivers, the result is TF0 times ch0[j] plus TF1 times ch1[j],
        // where chN is driver N's batch channel for that point.
        tfPerDriver.Multiply(spec.Channels[mappingPointIndex]);
        tfresult.Add(tfPerDriver);
      }

      return tfresult;
    }

    private static double GetMinimumTimeDelay(IList<TransferFunction> systemDefinitionTransferFunctions, IList<double> systemDefinitionTimeDelayOutputs, List<GeometryBatch> angles, int mappingPointIndex)
    {
      // With no drivers the loop never runs and double.MaxValue is returned as the delay.
      double time_delay = double.MaxValue;
      for (int driverIndex = 0; driverIndex < systemDefinitionTransferFunctions.Count; driverIndex++)
      {
        var angularLevel = angles[driverIndex];
        // Example: driver 0 arrives at 0.010 with output delay 0.003 and driver 1 at 0.012 with
        // delay 0. That gives 0.013 and 0.012, so 0.012 is kept.
        var t = angularLevel.Values[mappingPointIndex] + systemDefinitionTimeDelayOutputs[driverIndex];
        if (t < time_delay)
        {
          time_delay = t;
        }
      }

      return time_delay;
    }

    private static List<GeometryBatch> CalculateDriverSpectra(ISourceGroup acousticSource, IList<Sample> mappingPoints, SignalContext systemDefinitionFrequencyScale, AirMedium environmentOrigin)
    {
      List<GeometryBatch> angularLevelSpectra = new List<GeometryBatch>();
      foreach (var drivers in acousticSource.Sources)
      {
        var spec = CalculateDriverSpectrum(acousticSource, mappingPoints, drivers, systemDefinitionFrequencyScale, environmentOrigin);
        angularLevelSpectra.Add(spec);
      }

      return angularLevelSpectra;
    }

    private static GeometryBatch CalculateDriverSpectrum(ISourceGroup acousticSource, IList<Sample> mappingPoints, Input driver, SignalContext systemDefinitionFrequencyScale, AirMedium environmentOrigin)
    {
      S4.Core.Point3D[] mappingPositions = mappingPoints.ToPoints().ToArray();
      GeometryBatch spec = new GeometryBatch(new List<TransferFunction>(), new List<double>(), isValid: true);
      // Starts from an empty batch marked valid and merges in what AddSource returns for this
      // driver at all mapping positions.
      spec.Merge(acousticSource.AddSource(driver, mappingPositions, systemDefinitionFrequencyScale, environmentOrigin));
      return spec;
    }
  }
}
