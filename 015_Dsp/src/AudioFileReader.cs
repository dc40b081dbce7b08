using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;


namespace s3
{
    /// <summary>
    /// Contains functions for reading from and writing 
    /// to audio files.
    /// </summary>
    /// <remarks>
    /// Supported file formats:
    /// *.etm -   EASERA Time data format
    /// *.efr -   EASERA Frequency data format
    /// *.emd -   EASERA MdZoom format
    /// *.etx -   EASERA Text format
    /// *.wav -   Windows Wave format (TEF)
    /// *.tim -   MLS-SA Time data format
    /// *.frq -   MLS-SA Frequency data format
    /// *.txt -   LMS Frequency format
    /// *.txt -   CLIO Time data format
    /// *.txt -   CLIO Frequency data format
    /// *.fim -   AKG Frequency data format
    /// *.dat -   MF Spl format
    /// *.spk -   MF Speaker format
    /// *.prn -   EVI Time data format
    /// *.mls -   MLSSA Time data format
    /// *.tds -   TEF Time data format
    /// *.imp -   TEF Impedance data format
    /// </remarks>
    public class AudioFileReader
    {
        /// <summary>
        /// Private, so the class cannot be instantiated; every method shown is static and is called
        /// on the type.
        /// </summary>
        private AudioFileReader()
        {
        }

        /// <summary>
        /// Reads a file and returns the audio data as a signal.
        /// </summary>
        /// <param name="path">Path to the audio file</param>
        /// <param name="format">File format of the source file. F.e. *.wav, *.etm</param>
        /// <param name="signal">If the function succeeds, the data is available 
        /// in this parameter.</param>
        /// <param name="error">Error descriptor</param>
        public static ParseMode LoadFile(string path, FileFormat format, 
            out IChannelSource signal, out ConfigEntry error)
        {
            // Receives LoadFileScaled's flag only to fill its out parameter; the flag is not
            // passed on to the caller.
            bool isScaled; 
            
            // Delegates with ScaleUnit.None requested, so the reference-based unnormalizing in
            // LoadFileScaled never runs (it needs ScaleUnit.Force) and the data keeps the unit
            // stored in the file.
            return LoadFileScaled(path, format, ScaleUnit.None, 
                out isScaled, out signal, out error);    

        }

        /// <summary>
        /// Reads a file and returns the audio data as a signal.
        /// </summary>
        /// <param name="path">Path to the audio file</param>
        /// <param name="format">File format of the source file. F.e. *.wav, *.etm</param>
        /// <param name="unit">Requested unit of the data.</param>
        /// <param name="isScaled">Returns true if the data has been read in the requested unit.</param>
        /// <param name="signal">If the function succeeds, the data is available 
        /// in this parameter.</param>
        /// <param name="error">Error descriptor</param>
        public static ParseMode LoadFileScaled(string path, FileFormat format,
            ScaleUnit unit, out bool isScaled, out IChannelSource signal,
            out ConfigEntry error)
        {
            // Both outputs are set before any early return, so a caller that gets a failure sees a
            // null signal and isScaled false.
            signal = null;
            isScaled = false;

            // Check if file exists.
            if (!FileBytes.Exists(path))
            {
                // A missing path is reported through the error descriptor, and the returned mode
                // is whatever that descriptor carries.
                error = ConfigEntry.FromMessage("Could not find file!"); 
                return error.Mode; 
            }

            // Check if file is empty
            if (new System.IO.FileInfo(path).Length == 0)
            {
                // A zero-length file is rejected here, before the native reader is loaded or
                // called.
                error = ConfigEntry.FromMessage("File has zero length!");
                return error.Mode; 
            }

            // Get data
            double[] data;                              
            bool isLinear;
            double samplingRate;
            double startFrequency;
            double stopFrequency;
            bool hasPhase; 
            DataLayout layout;
            ChannelQuantity inputQuantity;
            ChannelQuantity outputQuantity;
            // The reader overwrites this value; a reference of zero disables both unnormalizing
            // steps below.
            double reference = 0.0;

            // Any exception from the native call, including a failure to load the library itself,
            // lands in the catch below and is reported with one fixed message.
            try
            {
                // Any result other than the default ParseMode value counts as failure, and the
                // reader's own error descriptor is passed through unchanged.
                if (NativeAudioApi.ReadFile(
                                path, format,
                                out layout,
                                out data,
                                out isLinear,
                                out samplingRate,
                                out startFrequency,
                                out stopFrequency,
                                out hasPhase,
                                out inputQuantity,
                                out outputQuantity,
                                out reference,
                                out error) != default(ParseMode))
                {

                    return error.Mode; 
                }
            }
            catch 
            {
                error = ConfigEntry.FromMessage("Could not access file reading functions! (TELVETIXLaud.dll missing?)"); 
                return error.Mode; 
            }
            
            // Handle complex numbers
            double[] real = null;
            double[] imag = null;
            ScaleUnit fileUnit;
            if (hasPhase)
            {
                // Data with phase arrives as all first parts followed by all second parts, so the
                // array is split at its midpoint. For 8 values, real gets data[0..3] and imag gets
                // data[4..7]; an odd length drops the last value through integer division.
                int nbrOfFreqLines = data.Length / 2;
                real = new double[nbrOfFreqLines];
                imag = new double[nbrOfFreqLines];
                for (int index = 0; index < nbrOfFreqLines; index++)
                {
                    real[index] = data[index];
                    imag[index] = data[nbrOfFreqLines + index];
                }
            }
            else
            {
                // Without phase, real is the reader's array itself, not a copy, so the in-place
                // conversions below change it directly; imag stays null on this path until the log
                // branch fills it.
                real = data;   // shallow copy!
            }

            // Get domain parameter
            fileUnit = ScaleOf(inputQuantity);
            if (fileUnit == unit)
            {
                isScaled = true;
            }

            // Freq or time data
            if (isLinear)
            {
                // Linearly spaced data ends up as a SignalData holding linear amplitudes;
                // logarithmically spaced data goes to the else branch and ends up in dB.
                SignalData newSignal;

                // Check domain and make coherent
                if (IsDecibelChannel(inputQuantity))
                {
                    // Decibel values become linear amplitude through 10^(x/20): 20 dB gives 10, 0
                    // dB gives 1, and -6 dB gives about 0.5. Only the first part is converted; a
                    // second part, when present, is left as read.
                    for (int m = 0; m < real.Length; m++)
                    {
                        real[m] = Math.Pow(10, real[m] / 20.0);
                    }
                }

                // Convert MF complex data from magnitude and (deg/rad) to real and imaginary part
                if (hasPhase && (layout == DataLayout.HkFloat))
                {
                    // For the HkFloat layout the two halves are magnitude and phase. Quantity11 as
                    // second quantity marks the phase as degrees, so it is scaled by pi/180 first;
                    // with any other quantity the phase is used as radians.
                    if (outputQuantity == ChannelQuantity.Quantity11)
                    {
                        VectorMath.ScaleVector(imag, Math.PI / 180.0);
                    }
                    
                    // Converts polar to cartesian in place: magnitude 2 at 90 degrees becomes
                    // about real 0 and imag 2. Both values are copied into locals before either
                    // array entry is overwritten, which keeps the second assignment using the
                    // original magnitude.
                    for (int m = 0; m < real.Length; m++)
                    {
                        double magn = real[m];
                        double phase = imag[m];
                        real[m] = magn * Math.Cos(phase);
                        imag[m] = magn * Math.Sin(phase);
                    }
                }

                // Unnormalize data with reference amplitude
                if ((unit == ScaleUnit.Force) && (fileUnit == ScaleUnit.Normalized) && (reference != 0.0))
                {
                    // Runs only when Force is requested, the file unit is Normalized and a nonzero
                    // reference was read. Dividing by a reference of 0.5 doubles every value; both
                    // parts are scaled so the phase angle is unchanged, and isScaled is then set
                    // even though the file unit differed from the request.
                    double factor;
                    factor = 1.0 / reference;
                    for (int m = 0; m < real.Length; m++)
                    {
                        real[m] = real[m] * factor;
                        if (hasPhase)
                        {
                            imag[m] = imag[m] * factor;
                        }
                    }
                    isScaled = true;
                }

                newSignal = null;
                // The layout picks the constructor: Float data is passed as real values only, with
                // the even-length flag taken from the array length (1024 values gives true, 1023
                // gives false); the other layouts pass both parts with the flag fixed to true.
                if (layout == DataLayout.Float)
                {
                    // We have real data
                    newSignal = new SignalData(
                                            SignalData.SignalDomain.Frequency,
                                            false,
                                            real,
                                            (double[])null,
                                            ((real.Length % 2) == 0),       // original signal found of even length
                                            samplingRate);
                }
                else
                {
                    // We have complex data
                    newSignal = new SignalData(
                                            SignalData.SignalDomain.Time,
                                            false,
                                            real,
                                            imag,
                                            true,          // original signal must have been of odd length, otherwise the data would have been stored as real!
                                            samplingRate);
                }
                
                // Now, hand over the new signal.
                signal = newSignal;
            } 
            else 
            {
                // Logarithmically spaced data: the result is a ShortSignal holding dB magnitude
                // and phase on a scale derived from the start and stop frequencies.
                int nbrOfValues;
                int pointsPerOctave;
                SampledScale scale;
                ShortSignal response;

                // Frequency data was loaded.

                // If complex data needs be transposed to magnitude and phase.
                if (hasPhase)
                {
                    // Convert complex data to magnitude and phase data.
                    if (layout == DataLayout.Complex)
                    {
                        // Magnitude in dB and phase need to be computed.
                        for (int index = 0; index < real.Length; index++)
                        {
                            // For the Complex layout each pair is a real and an imaginary part and
                            // is replaced by its dB magnitude and its phase, so real 3 and imag 4
                            // become the level of magnitude 5 and its angle.
                            Complex temp = new Complex(real[index], imag[index]);
                            real[index] = temp.Decibels;
                            imag[index] = temp.Phase;
                        }
                    }
                    else if (outputQuantity == ChannelQuantity.Quantity11)
                    {
                        // Data is already in magnitude and phase. Only transform
                        // phase to rad if required.
                        VectorMath.ScaleVector(imag, Math.PI / 180);
                    }
                }
                else
                {
                    // Without phase a zero phase array of the same length is created, because
                    // AssignCartesian below takes two arrays of equal length.
                    imag = new double[real.Length];
                }

                // Check if magnitude is in dB and if not, convert; complex data is in dB already.
                if (!IsDecibelChannel(inputQuantity) && !(hasPhase && layout == DataLayout.Complex))
                {
                    for (int index = 0; index < real.Length; index++)
                    {
                        real[index] = 10 * Math.Log10(real[index] * real[index]);
                    }
                }

                // Unnormalize data with reference amplitude
                if ((unit == ScaleUnit.Force) && (fileUnit == ScaleUnit.Normalized) && (reference != 0.0))
                {
                    // The dB form of the linear unnormalizing: subtracting 20*log10(reference)
                    // matches dividing by the reference. A reference of 0.5 gives an overall level
                    // near -6.02 dB, so every magnitude rises by about 6.02 dB, and the same three
                    // conditions as in the linear branch apply.
                    double overallLevel = 20 * Math.Log10(reference);
                    for (int m = 0; m < real.Length; m++)
                    {
                        real[m] = real[m] - overallLevel;
                    }
                    isScaled = true;
                }

                // Create signal on a logarithmic frequency scale
                nbrOfValues = real.Length;
                // Points per octave follow from the value count and the octave span: 241 values
                // from 20 Hz to 20480 Hz span log2(1024) = 10 octaves, giving 240 / 10 = 24. Start
                // and stop must be positive and differ for a finite result, and rounding snaps a
                // span that does not hold a whole number of points per octave.
                pointsPerOctave = (int)Math.Round(((nbrOfValues - 1) / Math.Log(stopFrequency / startFrequency, 2)));

                // The scale is rebuilt from start, points per octave and count, so the stop
                // frequency is implied by those three rather than taken from the file.
                scale = new SampledScale(startFrequency, pointsPerOctave, nbrOfValues);
                response = new ShortSignal(scale);
                // real holds the dB magnitudes and imag the phases, both as long as the scale's
                // value count, and both are assigned to the response at that scale.
                response.AssignCartesian(scale, real, imag, 0.0);

                // Hand over the new signal.
                signal = response;
            }

            // Success: an empty descriptor supplies the returned mode.
            error = ConfigEntry.Empty(); 
            return error.Mode; 
        }

        /// <summary>
        /// Reads a file and returns its frequency response.
        /// </summary>
        /// <param name="path">Path to the audio file</param>
        /// <param name="format">File format of the source file</param>
        /// <param name="samplingFrequency">sampling frequency in Hz</param>
        /// <param name="resolution">frequency resolution in Hz</param>
        /// <param name="response">Frequency response read from the file</param>
        /// <param name="error">Error descriptor</param>
        public static ParseMode LoadFrequencyResponse(string path, FileFormat format,
                                           double samplingFrequency, double resolution,
                                           out ShortSignal response,
                                           out ConfigEntry error)
        {
            // Flag discarded as in LoadFile; ScaleUnit.None requests no rescaling.
            bool isScaled;

            return LoadFrequencyResponseScaled(path, format, samplingFrequency, resolution,
                ScaleUnit.None, out isScaled, out response, out error);
        }

        /// <summary>
        /// Reads a file and returns its frequency response.
        /// </summary>
        /// <param name="path">Path to the audio file</param>
        /// <param name="format">File format of the source file</param>
        /// <param name="samplingFrequency">sampling frequency in Hz</param>
        /// <param name="resolution">frequency resolution in Hz</param>
        /// <param name="unit">Requested unit of the data.</param>
        /// <param name="isScaled">Returns true if the data has been read in the requested unit.</param>
        /// <param name="response">Frequency response read from the file</param>
        /// <param name="error">Error descriptor</param>
        public static ParseMode LoadFrequencyResponseScaled(string path, FileFormat format,
                                           double samplingFrequency, double resolution,
                                           ScaleUnit unit,
                                           out bool isScaled,
                                           out ShortSignal response,
                                           out ConfigEntry error)
        {
            // Stays null when the load below fails.
            response = null;

            IChannelSource source;

            // ParseMode.Lenient is read as the failure result of the load; any other mode
            // continues with the loaded source.
            if (LoadFileScaled(path, format, unit, out isScaled, out source, out error) == ParseMode.Lenient)
            {
                return ParseMode.Lenient;
            }

            // Channel C sources are cast to ShortSignal and resampled onto a 1/24-octave
            // logarithmic scale, so the cast needs a ShortSignal, which LoadFileScaled returns for
            // logarithmically spaced data. Every other source is cast to SignalData and converted
            // by WaveformFactory at the given sampling frequency and resolution, and a Lenient
            // result there is returned as failure with that step's descriptor.
            if (source.Channel == ChannelSelect.ChannelC)
            {
                SampledScale scale = LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave);
                response = ((ShortSignal)source).Resample(scale);
            }
            else if (WaveformFactory.ComputeResponse((SignalData)source, samplingFrequency, resolution,
                out response, out error) == ParseMode.Lenient)
            {
                return ParseMode.Lenient;
            }

            // Reached after either branch produced a response; any earlier descriptor is replaced
            // with an empty one.
            error = ConfigEntry.Empty(); 
            return error.Mode; 
        }

        /// <summary>
        /// Opens the specified file and returns the spectrum of the stored data.
        /// </summary>
        /// <param name="path">file to be opened</param>
        /// <param name="format">file format</param>
        /// <param name="spectrum">Spectrum of the file data</param>
        /// <param name="error">returns an error description</param>
        public static ParseMode LoadMeasurement(string path, FileFormat format, 
            out FloatSignal spectrum, out ConfigEntry error)
        {
            // Stays null when the load fails.
            spectrum = null;

            IChannelSource source;

            // Loaded with no requested unit; a Lenient mode counts as failure.
            if (LoadFile(path, format, out source, out error) == ParseMode.Lenient)
            {
                return ParseMode.Lenient;
            }

            // The cast needs a SignalData source, which LoadFileScaled returns only for linearly
            // spaced data; a ShortSignal from a logarithmic file makes this cast throw.
            if (WaveformFactory.ComputeSpectrum((SignalData)source, out spectrum, out error) == ParseMode.Lenient)
            {
                return ParseMode.Lenient;
            }

            // Return data
            error = ConfigEntry.Empty();
            return error.Mode;
        }

        /// <summary>
        /// Stores a signal in a file, either as time data or as frequency data.
        /// </summary>
        /// <param name="signal">Signal to be stored</param>
        /// <param name="cutoff">Frequency cutoff</param>
        /// <param name="resolution">Resolution</param>
        /// <param name="format">File format</param>
        /// <param name="domain">Domain in which the data is stored</param>
        /// <param name="path">Destination path</param>
        /// <param name="error">Error descriptor</param>
        public static ParseMode SaveFile(ShortSignal signal, int cutoff, double resolution, 
            FileFormat format, DataDomain domain, string path, out ConfigEntry error)
        {
            // The format check for the chosen domain runs first, so no waveform is reconstructed
            // for a format that cannot store the result.
            SignalData waveform = null;
            
            
            if (domain == DataDomain.Time)
            {
                if (!SupportsTimeData(format))
                {
                    error = ConfigEntry.FromMessage("The specified file format does not support time domain data.");
                    return error.Mode; 
                }
            }
            else if (domain == DataDomain.Frequency)
            {
                if (!SupportsFrequencyData(format))
                {
                    error = ConfigEntry.FromMessage("The specified file format does not support frequency domain data.");
                    return error.Mode; 
                }
            }

            // Any domain other than Time takes the frequency branch below.
            ParseMode result = ParseMode.Lenient;
            
            if (domain != DataDomain.Time)
            {
                // Frequency storage reconstructs with false as the second argument; on a Lenient
                // result the reconstruction's own error mode is returned.
                result = WaveformFactory.ReconstructWaveform(
                    signal, false, 
                    cutoff, resolution, out waveform, out error);
                if (result == ParseMode.Lenient)
                {
                    return error.Mode; 
                }
                double[] realPart, imagPart;
                // The two extracted parts are stored back to back by SaveFrequencyData, with
                // cutoff and resolution passed through to the native frame count and rate fields.
                waveform.Extract(out realPart, out imagPart);
                result = SaveFrequencyData(path, format, cutoff, resolution, realPart, imagPart, out error);
            }
            else
            {
                // Time storage reconstructs with true; only the first extracted part is written,
                // and resolution goes in as the sampling frequency.
                result = WaveformFactory.ReconstructWaveform(signal, true, 
                    cutoff, resolution, out waveform, out error);
                if (result == ParseMode.Lenient)
                {
                    return error.Mode; 
                }
                double[] samples, secondPart;
                waveform.Extract(out samples, out secondPart);
                result = SaveTimeData(path, format, resolution, samples, out error);
            }
            
            // The returned mode comes from the descriptor set by the last save call.
            return error.Mode;

        }


        /// <summary>
        /// Stores the time data in double[] format in the audio file.
        /// </summary>
        /// <param name="path">Destination path</param>
        /// <param name="format">File format</param>
        /// <param name="samplingFrequency">Sampling frequency</param>
        /// <param name="data">Content of file</param>
        /// <param name="error">Error descriptor</param>
        public static ParseMode SaveTimeData(string path, FileFormat format, double samplingFrequency, double[] data,
            out ConfigEntry error)
        {
            // Checked again here because SaveTimeData is public and can be called without
            // SaveFile.
            if (!SupportsTimeData(format))
            {
                error = ConfigEntry.FromMessage("Specified file format does not support time data.");
                return error.Mode; 
            }

            // FileFormat.ClioTime expects a second block of equal length, so the samples fill the
            // first half of a doubled array whose second half stays zero: 1000 samples become 2000
            // values, while WriteFile still gets 1000 as the frame count and hasPhase true.
            if (IsClioTimeFormat(format))
            {
                // This format stores a second data block of the same length.
                double[] temp = new double[2 * data.Length];
                data.CopyTo(temp, 0);
                return NativeAudioApi.WriteFile(
                        path, format, 
                        data.Length, samplingFrequency, 
                        true, true, 
                        temp, out error);
            }

            // Every other time format gets the samples unchanged, flagged as time data with no
            // second part.
            return NativeAudioApi.WriteFile(
                    path, format,
                    data.Length, samplingFrequency,
                    true, false,
                    data, out error);
        }

        /// <summary>
        /// Stores the frequency data in the file.
        /// </summary>
        /// <param name="path">File path</param>
        /// <param name="format">File format</param>
        /// <param name="cutoff">Frequency cutoff</param>
        /// <param name="resolution">Resolution</param>
        /// <param name="realPart">First part of the frequency data</param>
        /// <param name="imagPart">Second part of the frequency data</param>
        /// <param name="error">Error descriptor</param>
        /// <returns></returns>
        public static ParseMode SaveFrequencyData(string path, FileFormat format,
            int cutoff, double resolution, double[] realPart, double[] imagPart,
            out ConfigEntry error)
        {
            // Both parts must have the same length because they are stored as the two halves of
            // one array.
            if (realPart.Length != imagPart.Length)
            {
                error = ConfigEntry.FromMessage("Lengths of real and imaginary part must be equal.");
                return error.Mode; 
            }

            if (!SupportsFrequencyData(format))
            {
                error = ConfigEntry.FromMessage("Specified file format does not support frequency data.");
                return error.Mode; 
            }

            int nbrOfFreqLines = realPart.Length;

            // Copy data
            double[] temp = new double[nbrOfFreqLines * 2];
            // Concatenates the real parts and then the imaginary parts, the same half-and-half
            // order ReadFile returns: real [1, 2] and imag [3, 4] become [1, 2, 3, 4].
            for (int j = 0; j < temp.Length; j++)
            {
                if (j < realPart.Length)
                {
                    temp[j] = realPart[j];
                }
                else
                {
                    temp[j] = imagPart[j - nbrOfFreqLines];
                }
            }

            // Written as non-time data with a second part; cutoff goes in as the frame count and
            // resolution as the sampling frequency, which WriteFile halves into the Step field.
            return NativeAudioApi.WriteFile(
                    path,
                    format,
                    cutoff,
                    resolution,
                    false,
                    true,
                    temp,
                    out error);
        }

        /// <summary>
        /// Checks if file format supports time domain data
        /// </summary>
        /// <param name="format">File format</param>
        /// <returns>True if file format supports time domain data</returns>
        public static bool SupportsTimeData(FileFormat format)
        {
            // Lists the formats that accept time data; any value outside the listed cases returns
            // false. SaveFile and SaveTimeData reject a format that returns false here.
            bool result = false;
            switch (format)
            {
                case FileFormat.Etm:        // true, Etm file
                    result = true;
                    break;
                case FileFormat.Efr:        // false, Efr file
                    result = false;
                    break;
                case FileFormat.Emd:        // true, Emd file
                    result = true;
                    break;
                case FileFormat.EaseraText:
                    result = true;
                    break;
                case FileFormat.Wave:        // true, wav file
                    result = true;
                    break;
                case FileFormat.MlssaTim:        // true, tim file
                    result = true;
                    break;
                case FileFormat.MlssaFrq:        // false
                    result = false;
                    break;
                case FileFormat.LmsFrequency:        // false
                    result = false;
                    break;
                case FileFormat.MfDat:        // true DAT file
                    result = true;
                    break;
                case FileFormat.MfSpk:        // false SPK file (calibribration)
                    result = false;
                    break;
                case FileFormat.ClioTime:        // true clio time format
                    result = true;
                    break;
                case FileFormat.ClioFrequency:        // false, clio frequency format
                    result = false;
                    break;
                case FileFormat.EviPrn:        // true prn
                    result = true;
                    break;
                case FileFormat.TefTime:        // true tef time format
                    result = true;
                    break;
                case FileFormat.TefWave:         // true
                    result = true;
                    break;
                case FileFormat.TefMls:         // true
                    result = true;
                    break;
                case FileFormat.TefTds:        // false
                    result = false;
                    break;
                case FileFormat.AkgFim:        // true
                    result = true;
                    break;
                case FileFormat.TefImpedance:        // false tef imp file
                    result = false;
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Checks if file format supports frequency domain data
        /// </summary>
        /// <param name="format"></param>
        /// <returns>True if file format supports frequency domain data</returns>
        public static bool SupportsFrequencyData(FileFormat format)
        {
            // Counterpart to SupportsTimeData: each listed format is true in at least one of the
            // two methods, and only EaseraText is true in both.
            bool result = false;

            switch (format)
            {
                case FileFormat.Etm:     // false, etm time format
                    result = false;
                    break;
                case FileFormat.Efr:     // true, efr frequency format
                    result = true;
                    break;
                case FileFormat.Emd:     // false, emd time format
                    result = false;
                    break;
                case FileFormat.EaseraText:
                    result = true;
                    break;
                case FileFormat.Wave:     // false, wav time format
                    result = false;
                    break;
                case FileFormat.MlssaTim:     // false
                    result = false;
                    break;
                case FileFormat.MlssaFrq:     // true
                    result = true;
                    break;
                case FileFormat.LmsFrequency:     // true
                    result = true;
                    break;
                case FileFormat.MfDat:     // false DAT file
                    result = false;
                    break;
                case FileFormat.MfSpk:     // true SPK file (calibration)
                    result = true;
                    break;
                case FileFormat.ClioTime:     // false clio time format
                    result = false;
                    break;
                case FileFormat.ClioFrequency:     // true clio frequency format
                    result = true;
                    break;
                case FileFormat.EviPrn:     // false prn
                    result = false;
                    break;
                case FileFormat.TefTime:     // false tef time format
                    result = false;
                    break;
                case FileFormat.TefWave:     // false
                    result = false;
                    break;
                case FileFormat.TefMls:     // false
                    result = false;
                    break;
                case FileFormat.TefTds:     // true
                    result = true;
                    break;
                case FileFormat.AkgFim:     // false
                    result = false;
                    break;
                case FileFormat.TefImpedance:     // true tef imp file
                    result = true;
                    break;

                default:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Checks if the file format is the CLIO time format, which stores two data blocks.
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public static bool IsClioTimeFormat(FileFormat format)
        {
            // True only for FileFormat.ClioTime; SaveTimeData uses it to double the buffer it
            // writes.
            bool result = false;

            switch (format)
            {
                case FileFormat.ClioTime:
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns a string describing the file format for dialogues.
        /// </summary>
        /// <param name="formats">File formats</param>
        /// <returns>File format description</returns>
        public static string BuildFileFilter(FileFormat[] formats)
        {
            // formats must hold at least one entry, since formats[0] is read without a check.
            // Entries are joined with '|', so two formats give
            // description|pattern|description|pattern in the order of the array.
            string result = "";
            result = FileFilterFor(formats[0]);

            for (int i = 1; i < formats.Length; i++)
            {
                result = result + "|" + FileFilterFor(formats[i]);
            }

            return result;
        }

        /// <summary>
        /// Builds one 'description (*.ext)|*.ext' pair with the plural description, for example
        /// 'Wave Files (*.wav)|*.wav' for FileFormat.Wave. A format without a description gives an
        /// empty string.
        /// </summary>
        public static string FileFilterFor(FileFormat format)
        {
            string description;
            string extension;

            description = FormatDescription(format, true);
            extension = ExtensionFor(format);

            if (description != "")
            {

                return description + " (*." + extension + ")|*." + extension;
            }

            return "";

        }

        /// <summary>
        /// Returns the file formats corresponding to the file extension.
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<FileFormat> FormatsForExtension(string extension)
        {
            System.Collections.Generic.List<FileFormat> result = new System.Collections.Generic.List<FileFormat>();
            
            // Matching ignores case through ToLower and expects the extension without a leading
            // dot; an unknown extension gives an empty list. Some extensions map to several
            // formats in a fixed order, 'txt' to three and 'wav' and 'tim' to two each, so the
            // caller has to pick one.
            switch (extension.ToLower())
            {
                case "etm":
                    result.Add(FileFormat.Etm);
                    break;
                case "efr":
                    result.Add(FileFormat.Efr);
                    break;
                case "emd":
                    result.Add(FileFormat.Emd);
                    break;
                case "etx":
                    result.Add(FileFormat.EaseraText);
                    break;
                case "wav":
                    result.Add(FileFormat.Wave);
                    result.Add(FileFormat.TefWave);
                    break;
                case "tim":
                    result.Add(FileFormat.MlssaTim);
                    result.Add(FileFormat.TefTime);
                    break;
                case "frq":
                    result.Add(FileFormat.MlssaFrq);
                    break;
                case "txt":
                    result.Add(FileFormat.LmsFrequency);
                    result.Add(FileFormat.ClioTime);
                    result.Add(FileFormat.ClioFrequency);
                    break;
                case "dat":
                    result.Add(FileFormat.MfDat);
                    break;
                case "spk":
                    result.Add(FileFormat.MfSpk);
                    break;
                case "prn":
                    result.Add(FileFormat.EviPrn);
                    break;
                case "mls":
                    result.Add(FileFormat.TefMls);
                    break;
                case "tds":
                    result.Add(FileFormat.TefTds);
                    break;
                case "fim":
                    result.Add(FileFormat.AkgFim);
                    break;
                case "imp":
                    result.Add(FileFormat.TefImpedance);
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns the file extension of the file format.
        /// </summary>
        /// <param name="format">File format</param>
        /// <returns>File extension</returns>
        public static string ExtensionFor(FileFormat format)
        {
            // Reverse of FormatsForExtension for single formats, so several formats share 'txt',
            // 'wav' and 'tim'. A value outside the listed cases returns an empty string.
            switch (format)
            {
                case FileFormat.Etm:
                    return "etm";
                case FileFormat.Efr:
                    return "efr";
                case FileFormat.Emd:
                    return "emd";
                case FileFormat.EaseraText:
                    return "etx";
                case FileFormat.Wave:
                    return "wav";
                case FileFormat.MlssaTim:
                    return "tim";
                case FileFormat.MlssaFrq:
                    return "frq";
                case FileFormat.LmsFrequency:
                    return "txt";
                case FileFormat.MfDat:
                    return "dat";
                case FileFormat.MfSpk:
                    return "spk";
                case FileFormat.ClioTime:
                    return "txt";
                case FileFormat.ClioFrequency:
                    return "txt";
                case FileFormat.EviPrn:
                    return "prn";
                case FileFormat.TefTime:
                    return "tim";
                case FileFormat.TefWave:
                    return "wav";
                case FileFormat.TefMls:
                    return "mls";
                case FileFormat.TefTds:
                    return "tds";
                case FileFormat.AkgFim:
                    return "fim";
                case FileFormat.TefImpedance:
                    return "imp";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns the description of the file format
        /// </summary>
        /// <param name="format">File format option</param>
        /// <param name="plural">true if description in plural is returned</param>
        /// <returns></returns>
        public static string FormatDescription(FileFormat format, bool plural)
        {
            // Starts empty so an unlisted format stays empty and, when plural is set, still gets
            // no 's'.
            string result = "";
            switch (format)
            {
                case FileFormat.Etm:
                    result = "EASERA Etm File";
                    break;
                case FileFormat.Efr:
                    result = "EASERA Efr File";
                    break;
                case FileFormat.Emd:
                    result = "EASERA Emd File";
                    break;
                case FileFormat.EaseraText:
                    result = "EASERA Text File";
                    break;
                case FileFormat.Wave:
                    result = "Wave File";
                    break;
                case FileFormat.MlssaTim:
                    result = "MLSSA Tim File";
                    break;
                case FileFormat.MlssaFrq:
                    result = "MLSSA Frq File";
                    break;
                case FileFormat.LmsFrequency:
                    result = "LMS Frequency File";
                    break;
                case FileFormat.MfDat:
                    result = "MF Dat File";
                    break;
                case FileFormat.MfSpk:
                    result = "MF Spk File";
                    break;
                case FileFormat.ClioTime:
                    result = "CLIO Time File";
                    break;
                case FileFormat.ClioFrequency:
                    result = "CLIO Frequency File";
                    break;
                case FileFormat.EviPrn:
                    result = "EVI Prn File";
                    break;
                case FileFormat.TefTime:
                    result = "TEF Time File";
                    break;
                case FileFormat.TefWave:
                    result = "TEF Wave File";
                    break;
                case FileFormat.TefMls:
                    result = "TEF Mls File";
                    break;
                case FileFormat.TefTds:
                    result = "TEF Tds File";
                    break;
                case FileFormat.AkgFim:
                    result = "AKG Fim File";
                    break;
                case FileFormat.TefImpedance:
                    result = "TEF Impedance File";
                    break;
            }

            // The plural form only appends 's': 'Wave File' becomes 'Wave Files'.
            if (plural)
            {
                if (result != "")
                {
                    result = result + "s";
                }
            }
            return result;
        }

        /// <summary>
        /// Sorts a quantity into a group: Generic is Time, Quantity2 to Quantity12 are Amplitude,
        /// Quantity13 and Quantity14 are Phase, and Quantity16 to Quantity25 are Decibel. None and
        /// any unlisted value fall back to Unitless; IsDecibelChannel depends on this grouping.
        /// </summary>
        public static QuantityGroup GroupOf(ChannelQuantity quantity)
        {
            switch (quantity)
            {
                case ChannelQuantity.None:
                    return QuantityGroup.Unitless;
                case ChannelQuantity.Generic:
                    return QuantityGroup.Time;
                case ChannelQuantity.Quantity2:
                    return QuantityGroup.Amplitude;
                case ChannelQuantity.Quantity3:
                    return QuantityGroup.Amplitude;
                case ChannelQuantity.Quantity4:
                    return QuantityGroup.Amplitude;
                case ChannelQuantity.Quantity5:
                    return QuantityGroup.Amplitude;
                case ChannelQuantity.Quantity6:
                    return QuantityGroup.Amplitude;
                case ChannelQuantity.Quantity7:
                    return QuantityGroup.Amplitude;
                case ChannelQuantity.Quantity8:
                    return QuantityGroup.Amplitude;
                case ChannelQuantity.Quantity9:
                    return QuantityGroup.Amplitude;
                case ChannelQuantity.Quantity10:
                    return QuantityGroup.Amplitude;
                case ChannelQuantity.Quantity11:
                    return QuantityGroup.Amplitude;
                case ChannelQuantity.Quantity12:
                    return QuantityGroup.Amplitude;
                case ChannelQuantity.Quantity13:
                    return QuantityGroup.Phase;
                case ChannelQuantity.Quantity14:
                    return QuantityGroup.Phase;
                case ChannelQuantity.Quantity16:
                    return QuantityGroup.Decibel;
                case ChannelQuantity.Quantity17:
                    return QuantityGroup.Decibel;
                case ChannelQuantity.Quantity20:
                    return QuantityGroup.Decibel;
                case ChannelQuantity.Quantity21:
                    return QuantityGroup.Decibel;
                case ChannelQuantity.Quantity22:
                    return QuantityGroup.Decibel;
                case ChannelQuantity.Quantity24:
                    return QuantityGroup.Decibel;
                case ChannelQuantity.Quantity25:
                    return QuantityGroup.Decibel;
                default:
                    return QuantityGroup.Unitless;
            }
        }

        /// <summary>
        /// True only for the seven quantities GroupOf places in the Decibel group; LoadFileScaled
        /// uses it to choose between the linear and the dB conversions.
        /// </summary>
        public static bool IsDecibelChannel(ChannelQuantity quantity)
        {
            return (GroupOf(quantity) == QuantityGroup.Decibel);
        }

        /// <summary>
        /// Maps a quantity to its unit; only None maps to ScaleUnit.None, and any unlisted value
        /// falls back to Pressure. Quantity4, Quantity21 and Quantity22 give Normalized, the unit
        /// LoadFileScaled looks for before dividing by the reference.
        /// </summary>
        public static ScaleUnit ScaleOf(ChannelQuantity quantity)
        {
            switch (quantity)
            {
                case ChannelQuantity.None:
                    return ScaleUnit.None;
                case ChannelQuantity.Generic:
                    return ScaleUnit.Pressure;
                case ChannelQuantity.Quantity2:
                    return ScaleUnit.Velocity;
                case ChannelQuantity.Quantity3:
                    return ScaleUnit.Acceleration;
                case ChannelQuantity.Quantity4:
                    return ScaleUnit.Normalized;
                case ChannelQuantity.Quantity5:
                    return ScaleUnit.Force;
                case ChannelQuantity.Quantity6:
                    return ScaleUnit.Velocity;
                case ChannelQuantity.Quantity7:
                    return ScaleUnit.Acceleration;
                case ChannelQuantity.Quantity8:
                    return ScaleUnit.Pressure;
                case ChannelQuantity.Quantity9:
                    return ScaleUnit.Pressure;
                case ChannelQuantity.Quantity10:
                    return ScaleUnit.Pressure;
                case ChannelQuantity.Quantity11:
                    return ScaleUnit.Pressure;
                case ChannelQuantity.Quantity12:
                    return ScaleUnit.Pressure;
                case ChannelQuantity.Quantity13:
                    return ScaleUnit.Pressure;
                case ChannelQuantity.Quantity14:
                    return ScaleUnit.Pressure;
                case ChannelQuantity.Quantity16:
                    return ScaleUnit.Acceleration;
                case ChannelQuantity.Quantity17:
                    return ScaleUnit.Velocity;
                case ChannelQuantity.Quantity20:
                    return ScaleUnit.Force;
                case ChannelQuantity.Quantity21:
                    return ScaleUnit.Normalized;
                case ChannelQuantity.Quantity22:
                    return ScaleUnit.Normalized;
                case ChannelQuantity.Quantity24:
                    return ScaleUnit.Pressure;
                case ChannelQuantity.Quantity25:
                    return ScaleUnit.Pressure;
                default:
                    return ScaleUnit.Pressure;
            }
        }

        /// <summary>
        /// Native initialization does not happen here; NativeAudioApi performs it on the first read
        /// or write.
        /// </summary>
        public static void Initialize()
        {
        }



        /// <summary>
        /// Wraps the native library's entry points. Every ReadFile and WriteFile first runs the
        /// one-time initialization exchange and an interface version check, then opens a file,
        /// moves properties and one channel's data, and closes it.
        /// </summary>
        internal class NativeAudioApi
        {
            /// <summary>
            /// Zero is the native success code; every other value is an error code that
            /// GetErrorDescription turns into text.
            /// </summary>
            private const int Success = 0;
            /// <summary>
            /// Native code for 'no quantity', mapped to and from ChannelQuantity.None.
            /// </summary>
            private const int NoQuantity = -1;
            /// <summary>
            /// DataType values in FileProperties: ReadFile maps these three to the Float, HkFloat
            /// and Complex layouts and rejects any other, and WriteFile writes either the Float or
            /// the Complex value.
            /// </summary>
            private const int DataTypeFloat = 256;
            private const int DataTypeHkFloat = 65536;
            private const int DataTypeComplex = 524288;
            /// <summary>
            /// Written into FileHeader.Format by WriteFile.
            /// </summary>
            private const short FileModuleDllCode = 9;

            /// <summary>
            /// Set once the initialization exchange succeeds; later calls skip the exchange for as
            /// long as this static field holds true.
            /// </summary>
            private static bool isInitialized = false;

            #region ' DLL External Function Prototypes

            /// <summary>
            /// InitDll is called several times with different arguments during initialization;
            /// EnsureInitialized holds that sequence.
            /// </summary>
            [DllImport("TelvetixLAud.dll", EntryPoint = "Aud_InitDll")]
            private static extern int InitDll(int key);

            [DllImport("TelvetixLAud.dll", EntryPoint = "Aud_GetInterfaceVersion")]
            private static extern float GetInterfaceVersion();

            [DllImport("TelvetixLAud.dll", EntryPoint = "Aud_GetDllVersion")]
            private static extern float GetDllVersion();

            /// <summary>
            /// The description string is passed as a buffer the library fills in, with the buffer
            /// size passed by reference.
            /// </summary>
            [DllImport("TelvetixLAud.dll", EntryPoint = "Aud_GetErrDescription", CharSet = CharSet.Unicode)]
            private static extern int GetErrDescription(int errorCode, ref int length, string description);

            /// <summary>
            /// Opens one file for reading; the Get functions below act on that open file until
            /// CloseGetFile is called.
            /// </summary>
            [DllImport("TelvetixLAud.dll", EntryPoint = "Aud_OpenGetFile", CharSet = CharSet.Unicode)]
            private static extern int OpenGetFile(string fileName, int fileFormat, int options);

            [DllImport("TelvetixLAud.dll", EntryPoint = "Aud_CloseGetFile")]
            private static extern int CloseGetFile();

            [DllImport("TelvetixLAud.dll", EntryPoint = "Aud_GetNumberOfFiles")]
            private static extern int GetNumberOfFiles(ref int numberOfFiles);

            [DllImport("TelvetixLAud.dll", EntryPoint = "Aud_GetNumberOfChannels")]
            private static extern int GetNumberOfChannels(int fileNumber, ref int numberOfChannels);

            [DllImport("TelvetixLAud.dll", EntryPoint = "Aud_GetFileProperties")]
            private static extern int GetFileProperties(int fileNumber, ref FileProperties properties, ref FileHeader header);

            [DllImport("TelvetixLAud.dll", EntryPoint = "Aud_GetChannelProperties")]
            private static extern int GetChannelProperties(int fileNumber, int channelNumber, ref ChannelProperties properties);

            /// <summary>
            /// Takes the first array element by reference, so the library writes consecutive
            /// doubles into the managed array from that element on; the array must be sized before
            /// the call.
            /// </summary>
            [DllImport("TelvetixLAud.dll", EntryPoint = "Aud_GetChannelDataDoubles")]
            private static extern int GetChannelDataDoubles(int fileNumber, int channelNumber, ref double data);

            /// <summary>
            /// Opens a file for writing with the number of entries it will hold; the Put functions
            /// fill it, and ClosePutFile completes the save.
            /// </summary>
            [DllImport("TelvetixLAud.dll", EntryPoint = "Aud_OpenPutFile", CharSet = CharSet.Unicode)]
            private static extern int OpenPutFile(string fileName, int fileFormat, int totalNumberOfFiles);

            [DllImport("TelvetixLAud.dll", EntryPoint = "Aud_ClosePutFile")]
            private static extern int ClosePutFile();

            [DllImport("TelvetixLAud.dll", EntryPoint = "Aud_PutNumberOfChannels")]
            private static extern int PutNumberOfChannels(int fileNumber, int numberOfChannels);

            [DllImport("TelvetixLAud.dll", EntryPoint = "Aud_PutFileProperties")]
            private static extern int PutFileProperties(int fileNumber, ref FileProperties properties, ref FileHeader header);

            [DllImport("TelvetixLAud.dll", EntryPoint = "Aud_PutChannelProperties")]
            private static extern int PutChannelProperties(int fileNumber, int channelNumber, ref ChannelProperties properties);

            [DllImport("TelvetixLAud.dll", EntryPoint = "Aud_PutChannelDataDoubles")]
            private static extern int PutChannelDataDoubles(int fileNumber, int channelNumber, ref double data);

            #endregion

            /// <summary>
            /// Private: the class only exposes static members.
            /// </summary>
            private NativeAudioApi()
            {
            }

            #region ' Data structure

            /// <summary>
            /// Passed by reference to the native get and put calls, so the order and types of its
            /// fields must match the native layout; the unnamed Reserved fields keep the struct at
            /// the size the library expects.
            /// </summary>
            public struct FileProperties
            {
                /// <summary>
                /// Number of doubles in the channel data: ReadFile sizes its array from it, and
                /// WriteFile sets it to the length of the array it writes.
                /// </summary>
                public int SampleCount;
                public int Precision;
                /// <summary>
                /// Sampling rate of linear data, read by ReadFile only when IsLogScaled is zero.
                /// </summary>
                public double Rate;
                public double Offset;
                /// <summary>
                /// Compared against the DataType constants to pick the layout.
                /// </summary>
                public int DataType;
                public int BitsPerSample;
                /// <summary>
                /// Native quantity codes of the first and second data parts, converted by
                /// FromNativeQuantity.
                /// </summary>
                public int InputDomain;
                public int OutputDomain;
                /// <summary>
                /// For log-scaled data ReadFile takes StartValue as the start frequency and Step as
                /// the stop frequency; WriteFile stores a duration or half the rate in Step.
                /// </summary>
                public double StartValue;
                public double Step;
                /// <summary>
                /// Nonzero marks logarithmic frequency spacing.
                /// </summary>
                public short IsLogScaled;
                public short Flags;
                public int Flags2;
                int Reserved00;
                int Reserved01;
                int Reserved02;
                int Reserved03;
                int Reserved04;
                int Reserved05;
                int Reserved06;
                int Reserved07;
                int Reserved08;
                int Reserved09;
                int Reserved10;
                int Reserved11;
                int Reserved12;
                int Reserved13;
                int Reserved14;
                int Reserved15;

                /// Extended properties
                int Reserved16;
                int Reserved17;
                int Reserved18;
                int Reserved19;
                int Reserved20;
                int Reserved21;
                int Reserved22;
                int Reserved23;
                int Reserved24;
                int Reserved25;
                int Reserved26;
                int Reserved27;
                int Reserved28;
                int Reserved29;
                int Reserved30;
                int Reserved31;
            };

            /// <summary>
            /// Second header block, also marshalled by reference with its Reserved padding;
            /// HasPhase tells whether the data array carries a second half.
            /// </summary>
            public struct FileHeader
            {
                public int FileVersion;
                public int HeaderSize;
                public int HeaderFlags;
                public int FileType;
                public double Scale;
                public short ChannelFlags;
                public short ChannelCount;
                public short SampleFlags;
                public short Format;
                public short HasPhase;
                public short Channels;
                public short Reserved00;
                public short Offset;

                /// Extended properties:
                int Reserved01;
                int Reserved02;
                int Reserved03;
                int Reserved04;
                int Reserved05;
                int Reserved06;
                int Reserved07;
                int Reserved08;
                int Reserved09;
                int Reserved10;
                int Reserved11;
                int Reserved12;
                int Reserved13;
                int Reserved14;
                int Reserved15;
                int Reserved16;
                int Reserved17;
                int Reserved18;
                int Reserved19;
                int Reserved20;
                int Reserved21;
                int Reserved22;
                int Reserved23;
                int Reserved24;
                int Reserved25;
                int Reserved26;
                int Reserved27;
                int Reserved28;
                int Reserved29;
                int Reserved30;
                int Reserved31;
                int Reserved32;
            }

            /// <summary>
            /// Channel record passed by reference to the native channel calls; ReadFile uses only
            /// LowCutoff from it. The long Reserved tail keeps the size the library expects.
            /// </summary>
            public struct ChannelProperties
            {
                public double AngleZeroDelta;
                public int MaxRecordLength;
                public uint ExcitationLowCut;
                public uint ExcitationHighCut;
                public int ChannelType;

                /// Other:
                public double StepsPerMicrosecond;
                public int PortNumber;
                public int LinkedSensor;
                /// <summary>
                /// Read by ReadFile as the reference amplitude that LoadFileScaled divides by when
                /// unnormalizing.
                /// </summary>
                public double LowCutoff;
                public double DelayTime;
                public double Gain;
                public double PhaseAngle;
                public double DrivingFrequency;
                public double PeakAmplitude;
                public double StartTime;
                public double Tolerance;
                public double Threshold;
                public double Weight;
                public double PeakVoltage;
                public double Temperature;
                public double Pressure;
                public double Humidity;
                public double NoiseFloor;
                public double Duration;
                public double Frequency;
                public double Amplitude;

                public int Order;

                public int Count;
                public double Start;
                public double Stop;
                public double Step;
                public double Center;

                public uint Flags;

                public uint Options;

                public short Mode;
                public short Kind;
                public short Level;
                public short Rank;

                public double Min;

                public double Max;

                public int Index;

                public long TimeStamp;
                public double Mean;
                public double Deviation;

                public float Parameter;
                public float Shift;
                public float Slope;
                public float Intercept;
                public float Displacement;
                public float Resolution;

                public double Reserved00;

                int Reserved01;
                int Reserved02;
                int Reserved03;
                int Reserved04;
                int Reserved05;
                int Reserved06;
                int Reserved07;
                int Reserved08;
                int Reserved09;
                int Reserved10;
                int Reserved11;
                int Reserved12;
                int Reserved13;
                int Reserved14;
                int Reserved15;
                int Reserved16;
                int Reserved17;
                int Reserved18;
                int Reserved19;
                int Reserved20;
                int Reserved21;
                int Reserved22;
                int Reserved23;
                int Reserved24;
                int Reserved25;
                int Reserved26;
                int Reserved27;
                int Reserved28;
                int Reserved29;
                int Reserved30;
                int Reserved31;
                int Reserved32;
                int Reserved33;
                int Reserved34;
                int Reserved35;
                int Reserved36;
                int Reserved37;
                int Reserved38;
                int Reserved39;
                int Reserved40;
                int Reserved41;
                int Reserved42;
                int Reserved43;
                int Reserved44;
                int Reserved45;
                int Reserved46;
                int Reserved47;
                int Reserved48;
                int Reserved49;
                int Reserved50;
                int Reserved51;
                int Reserved52;
                int Reserved53;
                int Reserved54;
                int Reserved55;
                int Reserved56;
                int Reserved57;
                int Reserved58;
                int Reserved59;
                int Reserved60;
                int Reserved61;
                int Reserved62;
            };

            #endregion

            #region ' Internal Functions

            /// <summary>
            /// Runs the library's initialization exchange once. A first InitDll call returns a
            /// value that is combined by XOR with a number computed from fixed constants and sent
            /// back; a second call with a fixed input must answer with that input XORed with an
            /// expected pattern. Any failure returns a message and leaves the flag unset, so the
            /// next read or write tries again; an empty string means ready.
            /// </summary>
            private static string EnsureInitialized()
            {
                if (isInitialized == true)
                {
                    return "";
                }

                int lIntValue = InitDll(0);
                int lRandomNumber = (int)(370 + Math.Pow(10, 2));
                lRandomNumber %= 5000;
                lRandomNumber += 1110000000;
                lRandomNumber |= 4;
                lRandomNumber += (int)Math.Sqrt(24830289000000);
                lRandomNumber = lIntValue ^ lRandomNumber;

                if (InitDll(lRandomNumber) != Success)
                {
                    return "TelvetixLaud library could not be initialized.";
                }

                double lTest = 0.23;

                lIntValue = (int)(lTest * 1e9 + 1e9);
                lRandomNumber = InitDll(lIntValue);

                if (lRandomNumber != (lIntValue ^ 1826820242))
                {
                    return "TelvetixLaud library could not be initialized.";
                }

                // Now we are verified.
                isInitialized = true;
                return "";
            }

            /// <summary>
            /// Checks compatibility of dll and edll versions. 
            /// </summary>
            /// <returns>Returns an empty string on success</returns>
            private static string CheckInterfaceVersion()
            {
                // The library's reported interface version must equal this value in an exact float
                // comparison; otherwise the message names both values.
                float lInterfaceVersion = 3.001f;

                float lResult = GetInterfaceVersion();

                if (lResult != lInterfaceVersion)
                {
                    string msg = "Interface version of DLL is " + lResult.ToString();
                    msg += "\n Expected version: " + lInterfaceVersion.ToString();
                    return msg;
                }

                return "";
            }

            private static string GetErrorDescription(int errorCode)
            {
                // A 32000-character space-filled buffer and its length go to the library, and Trim
                // strips the unused padding. If the lookup itself fails, a generic text is
                // returned in place of a description.
                string description = new string(' ', 32000);
                int lLength = description.Length;

                int lResult = GetErrDescription(errorCode, ref lLength, description);
                if (lResult != Success)
                {
                    return "Unknown Error. Could not retrieve description.";
                }

                return description.Trim();
            }

            /// <summary>
            /// Native format codes; any value not listed maps to -1, which the native open calls
            /// receive unchanged.
            /// </summary>
            private static int ToNativeFormat(FileFormat format)
            {
                int result = 0;
                switch (format)
                {
                    case FileFormat.Etm:        // true, Etm file
                        result = 1;
                        break;
                    case FileFormat.Efr:        // false, Efr file
                        result = 2;
                        break;
                    case FileFormat.Emd:        // true, Emd file
                        result = 3;       // EASELAUD EMD = 3
                        break;
                    case FileFormat.EaseraText:
                        result = 5;       // EASELAUD TXT = 5
                        break;
                    case FileFormat.Wave:        // true, wav file
                        result = 9;       // EASELAUD WAV = 9
                        break;
                    case FileFormat.MlssaTim:        // true, tim file
                        result = 10;      // EASELAUD TIM = 10
                        break;
                    case FileFormat.MlssaFrq:        // false
                        result = 11;      // EASELAUD FRQ = 11
                        break;
                    case FileFormat.MfDat:        // true DAT file
                        result = 12;      // EASELAUD DAT = 12
                        break;
                    case FileFormat.MfSpk:        // false SPK file (calibribration)
                        result = 13;
                        break;
                    case FileFormat.TefTds:        // false
                        result = 15;      // EASELAUD MDS = 15
                        break;
                    case FileFormat.TefTime:        // true tef time format
                        result = 16;      // EASELAUD WTF = 16
                        break;
                    case FileFormat.TefMls:         // true
                        result = 17;      // EASELAUD MLS = 17
                        break;
                    case FileFormat.TefWave:         // true
                        result = 18;      // EASELAUD WAV_DIR = 18
                        break;
                    case FileFormat.LmsFrequency:        // false
                        result = 19;      // EASELAUD LMS = 19
                        break;
                    case FileFormat.ClioTime:        // true clio time format
                        result = 23;
                        break;
                    case FileFormat.ClioFrequency:        // false, clio frequency format
                        result = 24;
                        break;
                    case FileFormat.AkgFim:        // true
                        result = 33;      // EASELAUD AKG = 33
                        break;
                    case FileFormat.EviPrn:        // true prn
                        result = 36;
                        break;
                    case FileFormat.TefImpedance:        // false tef imp file
                        result = 37;
                        break;
                    default:
                        result = -1;
                        break;
                }

                return result;
            }

            /// <summary>
            /// Managed-to-native codes: None and unlisted values give NoQuantity, Generic gives 0,
            /// Quantity2 to Quantity14 give 1 to 13, and Quantity16 upward keep their own number.
            /// </summary>
            private static int ToNativeQuantity(ChannelQuantity quantity)
            {
                switch (quantity)
                {
                    case ChannelQuantity.None:
                        return NoQuantity;
                    case ChannelQuantity.Generic:
                        return 0;
                    case ChannelQuantity.Quantity2:
                        return 1;
                    case ChannelQuantity.Quantity3:
                        return 2;
                    case ChannelQuantity.Quantity4:
                        return 3; 
                    case ChannelQuantity.Quantity5:
                        return 4;
                    case ChannelQuantity.Quantity6:
                        return 5;
                    case ChannelQuantity.Quantity7:
                        return 6;
                    case ChannelQuantity.Quantity8:
                        return 7;
                    case ChannelQuantity.Quantity9:
                        return 8;
                    case ChannelQuantity.Quantity10:
                        return 9;
                    case ChannelQuantity.Quantity11:
                        return 10;
                    case ChannelQuantity.Quantity12:
                        return 11;
                    case ChannelQuantity.Quantity13:
                        return 12;
                    case ChannelQuantity.Quantity14:
                        return 13;
                    case ChannelQuantity.Quantity16:
                        return 16;
                    case ChannelQuantity.Quantity17:
                        return 17;
                    case ChannelQuantity.Quantity20:
                        return 20;
                    case ChannelQuantity.Quantity21:
                        return 21;
                    case ChannelQuantity.Quantity22:
                        return 22;
                    case ChannelQuantity.Quantity24:
                        return 24;
                    case ChannelQuantity.Quantity25:
                        return 25;
                    default:
                        return NoQuantity;
                }
            }

            /// <summary>
            /// Reverse of ToNativeQuantity; codes with no enum member, such as 14 or 18, come back
            /// as None.
            /// </summary>
            private static ChannelQuantity FromNativeQuantity(int value)
            {
                switch (value)
                {
                    case NoQuantity:
                        return ChannelQuantity.None;
                    case 0:
                        return ChannelQuantity.Generic;
                    case 1:
                        return ChannelQuantity.Quantity2;
                    case 2:
                        return ChannelQuantity.Quantity3;
                    case 3:
                        return ChannelQuantity.Quantity4;
                    case 4:
                        return ChannelQuantity.Quantity5;
                    case 5:
                        return ChannelQuantity.Quantity6;
                    case 6:
                        return ChannelQuantity.Quantity7;
                    case 7:
                        return ChannelQuantity.Quantity8;
                    case 8:
                        return ChannelQuantity.Quantity9;
                    case 9:
                        return ChannelQuantity.Quantity10;
                    case 10:
                        return ChannelQuantity.Quantity11;
                    case 11:
                        return ChannelQuantity.Quantity12;
                    case 12:
                        return ChannelQuantity.Quantity13;
                    case 13:
                        return ChannelQuantity.Quantity14;
                    case 16:
                        return ChannelQuantity.Quantity16;
                    case 17:
                        return ChannelQuantity.Quantity17;
                    case 20:
                        return ChannelQuantity.Quantity20;
                    case 21:
                        return ChannelQuantity.Quantity21;
                    case 22:
                        return ChannelQuantity.Quantity22;
                    case 24:
                        return ChannelQuantity.Quantity24;
                    case 25:
                        return ChannelQuantity.Quantity25;
                    default:
                        return ChannelQuantity.None;
                }
            }

            /// <summary>
            /// Takes input and axis parameters of MLS-SA and converts to one double value for linear scaling.
            /// </summary>
            /// <param name="isLogScaled">binscaling</param>
            /// <param name="position">sample position</param>
            /// <param name="start">samplestart</param>
            /// <param name="increment">sampleincrement</param>
            /// <param name="binOffset">binoffset</param>
            /// <param name="binIncrement">binincrement</param>
            /// <returns>value in seconds.</returns>
            private static double ComputeAxisValue(bool isLogScaled, int position, double start, double increment, double binOffset, double binIncrement)
            {
                // Position 0 returns start. For later positions the log value is computed first
                // but is replaced whenever increment or binIncrement is positive, so it remains
                // only when both are zero or negative. Example: start 0, increment 0.001 and
                // position 11 give 0.01; start 100, increment 0, binIncrement 0.5 and position 3
                // give 104.
                double result = start;
                if (position > 0)
                {
                    if (isLogScaled)
                    {
                        result = start * Math.Pow(2, (binOffset * (position - 1))); // logarithmic scaling OS bins
                    }

                    if (increment > 0)
                    {
                        result = start + increment * (position - 1);                // time domain signal scaling: samplestart + sampleincrement*(sampleposition-1)
                    }
                    else
                    {
                        if (binIncrement > 0)
                        {
                            result = start + ((double)(position - 1) / binIncrement);  // frequency domain signal scaling: (sample position-1)/binwidth + start frequency.
                        }
                    }
                }

                return result;
            }

            #endregion

            #region ' DLL intermediates

            /// <summary>
            /// Reads one channel of one file entry through a fixed native sequence: initialize,
            /// check the interface version, open, count entries, read file and channel properties,
            /// read the data, close. Each early return leaves the outputs at their defaults, and on
            /// success data holds the raw values in the half-and-half order described for it.
            /// </summary>
            internal static ParseMode ReadFile(

                            string path,     // Path to the audio file
                            FileFormat format,   // File format of the source file

                            out DataLayout layout,   // Data layout of the file
                            out double[] data,    // Data. If frequency data is returned as a complex spectrum then the
                            // data is returned in the following order: Real(0),... Real(n),Imag(0),...Imag(n)

                            out bool isLinear,    // False if the data is stored on a logarithmic frequency scale.
                            out double samplingRate,    // Sampling rate of linear data
                            out double startFrequency,    // Start value of logarithmic data
                            out double stopFrequency,    // End value of logarithmic data
                            out bool hasPhase,   // True if the data holds a second part

                            out ChannelQuantity inputQuantity,   // Quantity of the stored data.
                            out ChannelQuantity outputQuantity,   // Quantity of the second data part.
                            out double reference,    // Reference value of the channel.

                            out ConfigEntry error    // Error descriptor
                )
            {

                #region ' Preliminary tests

                string lstErrors = ""; // stores compatibility errors and module function errors

                // Defaults for every out value; an early return before the file is opened leaves
                // data null, and one after that point leaves it at least empty.
                data = null;
                isLinear = true;
                samplingRate = 0.0;
                startFrequency = 0.0;
                stopFrequency = 0.0;
                hasPhase = false;

                inputQuantity = ChannelQuantity.Generic;
                outputQuantity = ChannelQuantity.Generic;
                reference = 0.0;
                layout = DataLayout.Float;

                // The initialization and version checks come first; any non-empty message stops
                // the read before the file is opened.
                lstErrors = EnsureInitialized();
                if (lstErrors != "")
                {
                    error = ConfigEntry.FromMessage(lstErrors);
                    return error.Mode; 
                }

                lstErrors = CheckInterfaceVersion();
                if (lstErrors != "")
                {
                    error = ConfigEntry.FromMessage(lstErrors);
                    return error.Mode; 
                }

                // Check the version of the calling DLL
                float liudversion = GetDllVersion();

                int iFileNbr = 0;
                int NbrOfChannels = 0;

                data = new double[0];
                samplingRate = 0.0;

                #endregion

                #region ' Open file

                // Open File for reading
                int lResult; 

                // Format mapped to its native code, options argument 0.
                lResult = OpenGetFile(path, ToNativeFormat(format), 0);

                if (lResult != Success)
                {
                    string lstDescr = "Could not open file: " + System.Environment.NewLine + GetErrorDescription(lResult);
                    error = ConfigEntry.FromMessage(lstDescr);
                    return error.Mode; 
                }

                #endregion

                #region ' Get iFileNbr, NbrOfChannels and sizes

                // Number of entries in the file; used below to pick which entry to read.
                lResult = GetNumberOfFiles(ref iFileNbr);
                if (lResult != Success)
                {
                    string lstDescr = "Could not read file: " + System.Environment.NewLine + GetErrorDescription(lResult);
                    error = ConfigEntry.FromMessage(lstDescr);
                    return error.Mode; 
                }

                // Special case e.g. if an ETM is misused as a sweep
                // In this case we want to return the recording and not the sweep
                int iChanNbr = 0;
                // For FileFormat.Emd with an even entry count above one, the entry at index
                // count/2 is read in place of entry 0: 4 entries read entry 2, while 3 entries or
                // 1 entry read entry 0. Every other format reads entry 0.
                if (format == FileFormat.Emd)           // if file format is set to EMD and
                {
                    if (iFileNbr > 1)           // if there are at least pairs of channels and
                    {
                        if ((iFileNbr % 2) == 0)  // if this is an even number
                        {
                            iChanNbr = iFileNbr / 2;    // return the second channel = position sweep data
                        }
                    }
                }

                // The channel count is read from the chosen entry; the reads below use channel 0.
                lResult = GetNumberOfChannels(iChanNbr, ref NbrOfChannels);
                if (lResult != Success)
                {
                    string lstDescr = "Could not read number of channels in file: " + System.Environment.NewLine + GetErrorDescription(lResult);
                    error = ConfigEntry.FromMessage(lstDescr);
                    return error.Mode; 
                }

                // Read general file information
                FileProperties lGeneralHeader;
                lGeneralHeader = new FileProperties();

                FileHeader tRecord;
                tRecord = new FileHeader();

                // The properties and header of the chosen entry supply the sample count, spacing,
                // layout, quantities and phase flag.
                lResult = GetFileProperties(iChanNbr, ref lGeneralHeader, ref tRecord);
                if (lResult != Success)
                {
                    string s = "Could not read file properties: " + System.Environment.NewLine + GetErrorDescription(lResult);
                    error = ConfigEntry.FromMessage(s);
                    return error.Mode; 
                }

                // Read more channel information
                ChannelProperties tChannelRecord;
                tChannelRecord = new ChannelProperties();

                int iDataLength = 0;

                // iDataLength is 0 here and is passed as the channel index, so channel 0 is read.
                lResult = GetChannelProperties(iChanNbr, iDataLength, ref tChannelRecord);
                if (lResult != Success)
                {
                    string s = "Could not read channel properties: " + System.Environment.NewLine + GetErrorDescription(lResult);
                    error = ConfigEntry.FromMessage(s);
                    return error.Mode; 
                }

                // The channel's LowCutoff field is returned as the reference value.
                reference = tChannelRecord.LowCutoff;

                #endregion

                #region ' Fill data

                //Read the channel audioData
                if (lGeneralHeader.SampleCount <= 0)
                {
                    // The file is closed before returning on a non-positive sample count, since no
                    // data read follows.
                    CloseGetFile();
                    data = new double[0];
                    string lstDescr = "Could not read channel data: " + System.Environment.NewLine + "Invalid number of samples";
                    error = ConfigEntry.FromMessage(lstDescr);
                    return error.Mode; 
                }

                // Sized from SampleCount before the native call writes into it through data[0].
                data = new double[lGeneralHeader.SampleCount];

                lResult = GetChannelDataDoubles(iChanNbr, iDataLength, ref data[0]);
                if (lResult != Success)
                {
                    string lstDescr = "Could not read channel data: " + System.Environment.NewLine + GetErrorDescription(lResult);
                    error = ConfigEntry.FromMessage(lstDescr);
                    return error.Mode; 
                }

                // Close file for reading
                CloseGetFile();

                // Get additional parameter information
                if (lGeneralHeader.IsLogScaled != 0)
                {
                    // For log-scaled data the start comes from StartValue and the stop from Step,
                    // and samplingRate stays 0; for linear data only samplingRate is set and both
                    // frequencies stay 0.
                    startFrequency = lGeneralHeader.StartValue;
                    stopFrequency = lGeneralHeader.Step;
                    isLinear = false;
                }
                else
                {
                    samplingRate = lGeneralHeader.Rate;
                    isLinear = true;
                }

                // Read Type of the File
                if (lGeneralHeader.DataType == DataTypeFloat)
                {
                    // The layout comes from DataType; an unrecognised value returns an error after
                    // the data has already been read and the file closed.
                    layout = DataLayout.Float;
                }
                else if (lGeneralHeader.DataType == DataTypeHkFloat)
                {
                    layout = DataLayout.HkFloat;
                }
                else if (lGeneralHeader.DataType == DataTypeComplex)
                {
                    layout = DataLayout.Complex;       // Real + Imag
                }
                else
                {
                    // An unknown Datatype was spotted
                    string lstDescr = "Could not read file data: " + System.Environment.NewLine + "Unknown Data Type";
                    error = ConfigEntry.FromMessage(lstDescr);
                    return error.Mode; 
                }

                // Additional Module properties
                hasPhase = tRecord.HasPhase != 0;
                // The output quantity is read only when the header marks a second part; otherwise
                // it keeps its Generic default.
                inputQuantity = FromNativeQuantity(lGeneralHeader.InputDomain);
                if (hasPhase)
                {
                    outputQuantity = FromNativeQuantity(lGeneralHeader.OutputDomain);
                }

                error = ConfigEntry.Empty(); 
                return error.Mode; 
                #endregion

            }

            /// <summary>
            /// Stores the file containing time or frequency data.
            /// </summary>
            /// <param name="path">Path</param>
            /// <param name="format">File format</param>
            /// <param name="totalSamples">Total number of samples (frames)</param>
            /// <param name="samplingFrequency">Sampling frequency</param>
            /// <param name="isTimeData">True if the data is real time data, false for complex data</param>
            /// <param name="hasPhase">True if the data holds a second part</param>
            /// <param name="data">Actual signal</param>
            /// <param name="error">Error descriptor</param>
            internal static ParseMode WriteFile(
                string path,
                FileFormat format,
                int totalSamples,
                double samplingFrequency,
                bool isTimeData,
                bool hasPhase,
                double[] data,
                out ConfigEntry error)
            {
                string sError = "";

                // Test if TelvetixLAud is already initialized
                sError = EnsureInitialized();
                if (sError != "")
                {
                    error = ConfigEntry.FromMessage(sError);
                    return error.Mode; 
                }

                sError = CheckInterfaceVersion();
                if (sError != "")
                {
                    error = ConfigEntry.FromMessage(sError);
                    return error.Mode; 
                }

                float lDllVersion = GetDllVersion();

                // Set FileFormat
                int iFileFormat = ToNativeFormat(format);

                // Writes a single entry: index 0, with OpenPutFile told to expect one entry.
                int iFileNbr = 0;
                int lResult = 0;

                lResult = OpenPutFile(path, iFileFormat, iFileNbr + 1);
                if (lResult != Success)
                {
                    sError = "Could not open file for save.\n" + GetErrorDescription(lResult);
                    error = ConfigEntry.FromMessage(sError);
                    return error.Mode; 
                }

                // This module merely supports single Channel work.
                int iNbrOfChannels = 1;
                // Exactly one channel per save.
                lResult = PutNumberOfChannels(iFileNbr, iNbrOfChannels);
                if (lResult != Success)
                {
                    sError = "Could not set number of channels.\n" + GetErrorDescription(lResult);
                    error = ConfigEntry.FromMessage(sError);
                    return error.Mode; 
                }

                // Prepare general file info
                FileProperties tGeneralFileProps;
                tGeneralFileProps = new FileProperties();

                // SampleCount is the number of doubles written, while Precision carries the
                // caller's totalSamples: for SaveFrequencyData with 512 lines SampleCount is 1024
                // and Precision is the cutoff.
                tGeneralFileProps.Rate = samplingFrequency;
                tGeneralFileProps.SampleCount = data.Length;
                tGeneralFileProps.Precision = totalSamples;

                // Layout and sample size follow isTimeData: the Float type with 16 bits for time
                // data, the Complex type with 256 otherwise; ReadFile maps these types back to the
                // Float and Complex layouts.
                tGeneralFileProps.DataType = isTimeData ? DataTypeFloat : DataTypeComplex;
                tGeneralFileProps.BitsPerSample = isTimeData ? 16 : 256;

                // Native quantity 1, which FromNativeQuantity reads back as Quantity2, is stored
                // for both parts.
                tGeneralFileProps.InputDomain = 1;

                // This module only saves one signal on one port.
                tGeneralFileProps.OutputDomain = 1;
                // Both locals are fixed, so every file is written with linear spacing (IsLogScaled
                // 0) and StartValue 0.
                bool lOneSinPeriodZero = false;
                double lOneSinPeriodHz = 0.0;

                tGeneralFileProps.IsLogScaled = (short)(lOneSinPeriodZero ? 1 : 0);
                tGeneralFileProps.StartValue = lOneSinPeriodHz;
                // Step holds the duration for time data, so 48000 samples at 48000 Hz give 1.0,
                // and half the given rate otherwise, so 48000 gives 24000.
                tGeneralFileProps.Step = isTimeData ? totalSamples / samplingFrequency : samplingFrequency / 2.0;

                FileHeader tFileProps;
                tFileProps = new FileHeader();

                // Header values: unity scale, the module code as format, one channel, the phase
                // flag that ReadFile later reads back as hasPhase, and file type 6.
                tFileProps.Scale = 1.0;

                tFileProps.Format = FileModuleDllCode;
                tFileProps.Channels = 1;           // one stimulus
                tFileProps.HasPhase = (short)(hasPhase ? 1 : 0);
                tFileProps.FileType = 6;
                tFileProps.Offset = -1;          // No speaker properties given


                // Properties are put for entry 0; the channel data that follows is sent for
                // channel 0 from data[0] onward, so data must hold at least one element.
                lResult = PutFileProperties(iFileNbr, ref tGeneralFileProps, ref tFileProps);
                if (lResult != Success)
                {
                    sError = "Could not set file properties.\n" + GetErrorDescription(lResult);
                    error = ConfigEntry.FromMessage(sError);
                    return error.Mode; 
                }

                // Write Data
                lResult = PutChannelDataDoubles(iFileNbr, 0, ref data[0]);
                if (lResult != Success)
                {
                    sError = "Could not set channel data.\n" + GetErrorDescription(lResult);
                    error = ConfigEntry.FromMessage(sError);
                    return error.Mode; 
                }

                // Done
                lResult = ClosePutFile();
                // A failing close is reported as a failed save.
                if (lResult != Success)
                {
                    sError = "Could not save file.\n" + GetErrorDescription(lResult);
                    error = ConfigEntry.FromMessage(sError);
                    return error.Mode; 
                }

                error = ConfigEntry.Empty(); 
                return error.Mode;
            }

            #endregion
        }

        /// <summary>
        /// Indicates the format of the file.
        /// </summary>
        public enum FileFormat
        {
            /// <summary>
            /// Member order sets the enum values; the native codes come from ToNativeFormat, not
            /// from these values.
            /// </summary>
            Etm,
            Efr,
            Emd,
            EaseraText,
            Wave,
            MlssaTim,
            MlssaFrq,
            LmsFrequency,
            MfDat,
            MfSpk,
            ClioTime,
            ClioFrequency,
            EviPrn,
            TefTime,
            TefWave,
            TefMls,
            TefTds,
            AkgFim,
            TefImpedance,
        }
        /// <summary>
        /// Quantity stored in a channel of the file.
        /// </summary>
        public enum ChannelQuantity
        {
            /// <summary>
            /// The number in each name equals the native code from Quantity16 upward, while Generic
            /// through Quantity14 are offset by one (Generic is native 0, Quantity2 native 1).
            /// </summary>
            None,
            Generic,
            Quantity2,
            Quantity3,
            Quantity4,
            Quantity5,
            Quantity6,
            Quantity7,
            Quantity8,
            Quantity9,
            Quantity10,
            Quantity11,
            Quantity12,
            Quantity13,
            Quantity14,
            Quantity16,
            Quantity17,
            Quantity20,
            Quantity21,
            Quantity22,
            Quantity24,
            Quantity25,
        }
        /// <summary>
        /// Group of a channel quantity.
        /// </summary>
        public enum QuantityGroup
        {
            /// <summary>
            /// Result of GroupOf; only Decibel changes how LoadFileScaled treats the data.
            /// </summary>
            Unitless,
            Time,
            Amplitude,
            Phase,
            Decibel,
        }
        /// <summary>
        /// Unit of the data.
        /// </summary>
        public enum ScaleUnit
        {
            /// <summary>
            /// Used both for the requested unit and for the file's unit; LoadFileScaled only
            /// rescales when Force is requested for Normalized file data, and ScaleOf never returns
            /// Other.
            /// </summary>
            None,
            Pressure,
            Velocity,
            Acceleration,
            Normalized,
            Force,
            Other,
        }
        /// <summary>
        /// Layout of the array ReadFile returns: with phase, HkFloat holds magnitude and phase
        /// halves and Complex holds real and imaginary halves, while Float data is passed on as
        /// real values only.
        /// </summary>
        public enum DataLayout
        {
            /// <summary>
            /// float file data type
            /// </summary>
            Float,
            /// <summary>
            /// HK-Float data type
            /// </summary>
            HkFloat,
            /// <summary>
            /// Complex data type (mag + phase or real + imag)
            /// </summary>
            Complex,
        }
        /// <summary>
        /// Selects the storage path in SaveFile; any value other than Time takes the frequency
        /// path.
        /// </summary>
        public enum DataDomain
        {
            Time,
            Frequency,
        }
    }
}
