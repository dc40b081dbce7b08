/*
 * Stores one SpectrumResult in a region of a memory-mapped file at a given offset and rebuilds it
 * on demand. The constructor flattens all transfer functions into interleaved real/imaginary
 * doubles at the start of the region, followed directly by the values of the filtered spectra.
 * Only the delays and the two frequency sets stay in managed memory. ReadBlock reads both sections
 * back and rebuilds fresh lists from the counts captured at construction. The caller must supply a
 * region large enough for both sections.
 */
using Signals;
using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;
using System.Numerics;
using System.Linq;

namespace Licensing
{
    class MappedResult : IBlockReader
    {
        private readonly IList<double> delays;
        private readonly SignalContext frequencies;
        private readonly MemoryMappedFile file;
        private readonly long offset;
        private readonly int complexValueCount;
        private readonly int complexByteCount;
        private readonly int spectrumCount;
        private readonly int frequencyCount;
        private readonly int realByteCount;
        private readonly SignalContext filterFrequencies;
        private readonly int filterFrequencyCount;

        public MappedResult(SpectrumResult inputResult, MemoryMappedFile file, long offset)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(inputResult, "inputResult");
            Validation.ArgumentGuard.ThrowIfNullNamed(file, "file");

            // All transfer functions must share one frequency context, because a single frequency
            // count drives both flattening and reconstruction. An empty list passes this check but
            // fails at First() below.
            if (inputResult.TransferFunctions.Any(spectrum => spectrum.Context != inputResult.TransferFunctions.First().Context))
            {
                throw new InvalidOperationException("Not all tranfer function have the same FrequencySet.");
            }

            this.file = file;
            this.offset = offset;

            delays = inputResult.Delays;
            frequencies = inputResult.TransferFunctions.First().Context;
            frequencyCount = frequencies.Count;
            spectrumCount = inputResult.TransferFunctions.Count;
            // Only the first filtered spectrum's frequencies are kept, and they are used for every
            // filtered spectrum on read.
            filterFrequencies = inputResult.FilteredTransferFunctions.First().Frequencies;
            filterFrequencyCount = filterFrequencies.Count;

            var magnitudes = Flatten(inputResult.TransferFunctions);
            var count = magnitudes.Length;
            // Holds the number of doubles written, two per complex sample; for example, 3 spectra
            // × 100 frequencies give 600 doubles and 4800 bytes.
            complexValueCount = count;
            complexByteCount = complexValueCount * 8;
            Write(magnitudes, 0);

            var phases = Flatten(inputResult.FilteredTransferFunctions);
            count = phases.Length;
            realByteCount = count * 8;
            // Filtered values start right after the complex section, so the region layout is
            // [complex bytes][filtered bytes].
            Write(phases, complexByteCount);
        }

        public SpectrumResult ReadBlock()
        {
            var result = new SpectrumResult();
            result.TransferFunctions = ToComplexSpectra(Read(0, complexByteCount));
            // Delays are not written to the file; the list reference captured at construction is
            // returned as is.
            result.Delays = delays;
            // The filtered section is rebuilt as spectrumCount spectra, so the round trip keeps
            // its shape only when there are as many filtered spectra as transfer functions.
            result.FilteredTransferFunctions = ToFilteredSpectra(Read(complexByteCount, realByteCount));
            return result;
        }

        private void Write(double[] values, int position)
        {
            // Each write opens a view over exactly the target range, relative to this block's
            // offset.
            using (var accessor = file.CreateViewAccessor(offset + position, values.Length * sizeof(double)))
            {
                accessor.WriteArray(0, values, 0, values.Length);
            }
        }

        /// <summary>
        /// Allocates and reads as many doubles as the given byte size holds.
        /// </summary>
        private double[] Read(int position, int size)
        {
            // Integer division drops any trailing partial double; the sizes passed here are always
            // multiples of 8.
            var values = new double[size / sizeof(double)];
            using (var accessor = file.CreateViewAccessor(offset + position, size))
            {
                accessor.ReadArray(0, values, 0, values.Length);
            }
            return values;
        }

        private double[] Flatten(IList<TransferFunction> spectra)
        {
            // Layout per spectrum is re0, im0, re1, im1, …; spectrum i starts at i ×
            // frequencyCount × 2.
            var values = new double[spectra.Count * frequencyCount * 2];
            for (var i = 0; i < spectra.Count; i++)
            {
                var start = i * frequencyCount * 2;
                for (var j = 0; j < frequencyCount * 2; j += 2)
                {
                    // j steps by two, so j / 2 is the frequency index; for example, j = 4 writes
                    // sample 2 into slots 4 and 5.
                    values[start + j] = spectra[i][j / 2].Real;
                    values[start + j + 1] = spectra[i][j / 2].Imaginary;
                }
            }
            return values;
        }

        private double[] Flatten(IList<FilteredSpectrum> spectra)
        {
            var values = new double[spectra.Count * filterFrequencyCount];
            for (var i = 0; i < spectra.Count; i++)
            {
                var start = i * filterFrequencyCount;
                for (var j = 0; j < filterFrequencyCount; j++)
                {
                    values[start + j] = spectra[i][j].Value;
                }
            }
            return values;
        }

        private IList<TransferFunction> ToComplexSpectra(double[] values)
        {
            var spectra = new List<TransferFunction>();
            for (var i = 0; i < spectrumCount; i++)
            {
                var spectrum = new TransferFunction(frequencies);
                // Mirrors Flatten: j is the spectrum's start and l the pair offset for sample k.
                var j = i * frequencyCount * 2;
                for (var k = 0; k < frequencyCount; k++)
                {
                    var l = k * 2;
                    spectrum[k] = new Complex(values[j + l], values[j + l + 1]);
                }
                spectra.Add(spectrum);
            }
            return spectra;
        }

        private IList<FilteredSpectrum> ToFilteredSpectra(double[] values)
        {
            var spectra = new List<FilteredSpectrum>();
            for (var i = 0; i < spectrumCount; i++)
            {
                var spectrum = new FilteredSpectrum(filterFrequencies);
                var j = i * filterFrequencyCount;
                for (var k = 0; k < filterFrequencyCount; k++)
                {
                    // Only each entry's Value was stored, so every value is rewrapped as a new
                    // GainValue.
                    spectrum[k] = new GainValue(values[j + k]);
                }
                spectra.Add(spectrum);
            }
            return spectra;
        }
    }
}
