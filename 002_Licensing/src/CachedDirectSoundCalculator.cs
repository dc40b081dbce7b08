/*
 * Puts a cache in front of another solver. Solve derives a 64-bit key from its inputs and returns
 * the stored result on a hit; otherwise it runs the inner solver. It then derives the key again
 * from the same input objects and stores the result only if both keys are equal, so a result is
 * not saved under a key whose inputs changed during the calculation. ComputeKey passes each
 * input's bytes, in a fixed order, to one CRC-64 instance and reads the key from its final Hash.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using s3;
using Signals;
using Geometry;

namespace Licensing
{
  class CachedDirectSoundCalculator : ISolver
  {
    private readonly ISolver directSoundCalculator;
    private readonly IBlockStore cache;
    public CachedDirectSoundCalculator(ISolver directSoundCalculator, IBlockStore directSoundCalculationCache)
    {
      ArgumentGuard.ThrowIfNullNamed(directSoundCalculator, nameof(directSoundCalculator));
      ArgumentGuard.ThrowIfNullNamed(directSoundCalculationCache, nameof(directSoundCalculationCache));

      this.directSoundCalculator = directSoundCalculator;
      cache = directSoundCalculationCache;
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
      var key = ComputeKey(acousticSource, mappingPoints, systemDefinitionFrequencyScale, systemDefinitionTransferFunctions, systemDefinitionTimeDelayOutputs, environmentOrigin, acousticSourceCalculationFrequencyScale);

      var cacheResult = cache.Get(key);
      // A hit returns without calling the inner solver.
      if (cacheResult.HasValue) return cacheResult.Value;

      var result = directSoundCalculator.Solve(
        acousticSource,
        mappingPoints,
        systemDefinitionFrequencyScale,
        systemDefinitionTransferFunctions,
        systemDefinitionTimeDelayOutputs,
        environmentOrigin,
        acousticSourceCalculationFrequencyScale);

      // The key is recomputed because the lists, points and scales are held by reference and may
      // be modified during the calculation. A mismatch only leaves the cache unchanged; the fresh
      // result is still returned.
      var key2 = ComputeKey(acousticSource, mappingPoints, systemDefinitionFrequencyScale, systemDefinitionTransferFunctions, systemDefinitionTimeDelayOutputs, environmentOrigin, acousticSourceCalculationFrequencyScale);

      if (key == key2)
      {
        cache.Set(key, result);
      }

      return result;
    }

    private static long ComputeKey(
      ISourceGroup acousticSource, 
      IList<Sample> mappingPoints,
      SignalContext systemDefinitionFrequencyScale, 
      IList<TransferFunction> systemDefinitionTransferFunctions,
      IList<double> systemDefinitionTimeDelayOutputs,
      AirMedium environmentOrigin,
      SignalContext acousticSourceCalculationFrequencyScale)
    {
      using (var crypto = new Crc64HashAlgorithm(0x42F0E1EBA9EA3693UL))
      {
        // The source contributes only its Count and its hash code, not its driver data.
        crypto.ComputeHash(BitConverter.GetBytes(acousticSource.Count));
        crypto.ComputeHash(BitConverter.GetBytes(acousticSource.GetHashCode()));

        // Positions are fed in list order, so the same points in another order give different
        // input bytes.
        foreach (var mappingPoint in mappingPoints)
        {
          crypto.ComputeHash(BitConverter.GetBytes(mappingPoint.Position.X));
          crypto.ComputeHash(BitConverter.GetBytes(mappingPoint.Position.Y));
          crypto.ComputeHash(BitConverter.GetBytes(mappingPoint.Position.Z));
        }

        foreach (var i in Enumerable.Range(0, systemDefinitionFrequencyScale.Count))
        {
          crypto.ComputeHash(BitConverter.GetBytes(systemDefinitionFrequencyScale[i]));
        }

        foreach (var i in Enumerable.Range(0, acousticSourceCalculationFrequencyScale.Count))
        {
          crypto.ComputeHash(BitConverter.GetBytes(acousticSourceCalculationFrequencyScale[i]));
        }

        // For each transfer function and each bin, the bytes fed are the real part, the imaginary
        // part, then that bin's frequency from the function's Context.
        foreach (var signal in systemDefinitionTransferFunctions)
          foreach (var i in Enumerable.Range(0, signal.Length))
          {
            crypto.ComputeHash(BitConverter.GetBytes(signal[i].Real));
            crypto.ComputeHash(BitConverter.GetBytes(signal[i].Imaginary));
            crypto.ComputeHash(BitConverter.GetBytes(signal.Context[i]));
          }

        foreach (var i in systemDefinitionTimeDelayOutputs)
        {
          crypto.ComputeHash(BitConverter.GetBytes(i));
        }
        
        crypto.ComputeHash(BitConverter.GetBytes(environmentOrigin.SoundSpeed));
        crypto.ComputeHash(BitConverter.GetBytes(environmentOrigin.Temperature));
        crypto.ComputeHash(BitConverter.GetBytes(environmentOrigin.Humidity));
        crypto.ComputeHash(BitConverter.GetBytes(environmentOrigin.Pressure));


        // The first eight bytes of Hash become the key, read in the machine's byte order.
        var hash = BitConverter.ToInt64(crypto.Hash, 0);
        return hash;
      }
    }
  }
}
