/*
 * Computes a single score between 0 and 1 from source delays and levels, room reverberation and
 * background noise, plus standalone reverberation-time and absorption formulas.
 * ComputeCombinedLevelCore drives the main path. It derives a time offset from the delays and
 * turns per-band reverberation into tail energy with ComputeEquivalentArea. It then builds a 7 by
 * 14 modulation transfer matrix in ComputeImpulseResponseMatrix and scales each octave row by a
 * signal-to-noise factor from DbToProbability and optional WeightingA masking.
 * ComputeWeightedScore reduces the matrix through AverageProbabilities. Third-octave inputs are
 * grouped three per octave from index 0, so they need at least 21 entries.
 */
using System;

namespace s3
{
    /// <summary>
    /// Static helpers for speech transmission, reverberation and absorption calculations.
    /// </summary>
    public class AcousticMath
    {
        /// <summary>
        /// Serves CurveB in ComputeWeightingCurve; ApplyWeighting reads only static tables and its
        /// argument, so one shared instance serves every call.
        /// </summary>
        private static readonly WeightingB weightingB = new WeightingB();

        /// <summary>
        /// Serves both CurveA and CurveAMasking in ComputeWeightingCurve.
        /// </summary>
        private static readonly WeightingA weightingA = new WeightingA();

        /// <summary>
        /// Octave band weighting factors for the linear summation.
        /// </summary>
        private static double[] linearWeights = new double[]{0.13d, 0.14d, 0.11d, 0.12d, 0.19d, 0.17d, 0.14d};

        /// <summary>
        /// Octave band weighting factors for the correlated summation.
        /// </summary>
        private static double[] alphaWeights = new double[]{0.085d, 0.127d, 0.23d, 0.233d, 0.309d, 0.224d, 0.173d};

        /// <summary>
        /// Correction factors between adjacent octave bands.
        /// </summary>
        private static double[] betaWeights = new double[]{0.085d, 0.078d, 0.065d, 0.011d, 0.047d, 0.095d};

        /// <summary>
        /// Modulation frequencies in Hz.
        /// </summary>
        private static double[] modulationFrequencies = new double[] {0.0d, 0.63d, 0.8d, 1.0d, 1.25d, 1.6d, 2.0d, 2.5d, 3.15d, 4.0d, 5.0d, 6.3d, 8.0d, 10.0d, 12.5d};

        /// <summary>
        /// Selects how ComputeWeightedScore combines the seven band indices: Linear is a plain
        /// weighted sum, Correlated also subtracts a term for each pair of adjacent bands.
        /// </summary>
        public enum SummationMode
        {
            Linear, Correlated
        }

        /// <summary>
        /// Chooses the band-factor table used by ComputeWeightingCurve.
        /// </summary>
        public enum WeightingCurve
        {
            CurveB, CurveA, CurveAMasking
        }

        /// <summary>
        /// Converts signal-to-noise ratios in dB to values between 0 and 1.
        /// </summary>
        public static void DbToProbability(double[] levels, out double[] probabilities)
        {
            // Seven outputs are written whatever the length of levels, so levels needs at least
            // seven entries.
            probabilities = new double[7];
            for (int band = 0; band < probabilities.Length; band++)
            {
                // p = 1 / (1 + 10^(-L/10)), so 0 dB gives 0.5 and 10 dB gives 1 / 1.1 ≈ 0.909;
                // this is the exact inverse of the 10·log10(p/(1-p)) step in AverageProbabilities.
                probabilities[band] = 1d / (1d + System.Math.Pow(10d, (-levels[band] / 10d)));
            }
        }

        /// <summary>
        /// Returns one factor per octave band computed from the band levels; CurveAMasking uses the
        /// same WeightingA table as CurveA, and any value outside the enum reaches the default
        /// branch and throws.
        /// </summary>
        public static double[] ComputeWeightingCurve(double[] levels, AcousticMath.WeightingCurve curve)
        {
            switch (curve)
            {
                case AcousticMath.WeightingCurve.CurveB:
                    return weightingB.ApplyWeighting(levels);
                case AcousticMath.WeightingCurve.CurveA:
                case AcousticMath.WeightingCurve.CurveAMasking:
                    return weightingA.ApplyWeighting(levels);
                default:
                    throw new System.ArgumentException();
            }
        }

        /// <summary>
        /// Averages 7 octave bands by 14 modulation frequencies into one index per octave band.
        /// </summary>
        public static void AverageProbabilities(double[,] probabilities, out double[] bandIndices)
        {
            bandIndices = new double[7];
            double sum;
            double value;
            for (int band = 0; band < 7; band++)
            {
                sum = 0.0d;
                // The array needs seven rows and at least 14 columns; only the first 14 columns
                // are read.
                for (int modulation = 0; modulation < 14; modulation++)
                {
                    value = probabilities[band, modulation];
                    // Values at or beyond 0 and 1 take the ±15 dB limits directly, so the
                    // logarithm never sees zero or a negative ratio.
                    if (value <= 0.0d)
                    {
                        value = -15.0d;
                    }
                    else if (value >= 1.0d)
                    {
                        value = 15.0d;
                    }
                    else
                    {
                        // Reads the value as a modulation index p and turns it into an apparent
                        // signal-to-noise ratio in dB, then limits it to ±15 dB.
                        value = 10.0d * System.Math.Log10(value / (1.0d - value));
                        if (value < -15.0d)
                        {
                            value = -15.0d;
                        }
                        else if (value > 15.0d)
                        {
                            value = 15.0d;
                        }
                    }
                    // Dividing each term by 14 leaves the mean over the 14 modulation columns in
                    // sum.
                    sum += value / 14.0d;
                }
                // Maps the mean from -15..15 dB onto 0..1. For example, p = 0.9 in every column
                // gives 10·log10(9) ≈ 9.54 dB and an index of (9.54 + 15) / 30 ≈ 0.818, while p =
                // 0.5 gives exactly 0.5.
                bandIndices[band] = (sum + 15.0d) / 30.0d;
            }
        }

        /// <summary>
        /// Combines the octave band indices into a single weighted score.
        /// </summary>
        public static void ComputeWeightedScore(double[,] probabilities, AcousticMath.SummationMode mode, out double score)
        {
            double[] bandIndices;
            AverageProbabilities(probabilities, out bandIndices);
            // A mode value other than the two handled cases leaves the score at 0.
            score = 0.0d;
            switch (mode)
            {
                // The seven linear weights sum to 1, so band indices that are all 1 give a score
                // of 1 and indices that are all 0.5 give 0.5.
                case AcousticMath.SummationMode.Linear:
                    for (int band = 0; band < bandIndices.Length; band++)
                    {
                        score += bandIndices[band] * linearWeights[band];
                    }
                    break;

                // The alpha weights sum to 1.381 and the six beta weights to 0.381, so equal band
                // indices x give 1.381x - 0.381x = x. The subtracted term grows with the geometric
                // mean of each adjacent pair, so it is largest when neighbouring bands are both
                // high.
                case AcousticMath.SummationMode.Correlated:
                    for (int band = 0; band < bandIndices.Length; band++)
                    {
                        score += bandIndices[band] * alphaWeights[band];
                        // Skipping the last band keeps band + 1 and the beta index inside their
                        // arrays.
                        if ((band + 1) < bandIndices.Length)
                        {
                            score -= betaWeights[band] * System.Math.Sqrt(bandIndices[band] * bandIndices[band + 1]);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns 0.163·V / (m·V - S·ln(1 - alpha)) with an air term m. Example: 1000 Hz, humidity
        /// 60, V = 100, S = 100, alpha = 0.2 give m ≈ 0.00113 and 16.3 / (0.113 + 22.31) ≈ 0.727.
        /// An absorption of 1 makes the logarithm infinite and the result 0, and values above 1
        /// give NaN.
        /// </summary>
        public static double ComputeReverberationTime(double frequency, double absorption, double volume, double area, IAirMedium medium)
        {
            // The air term grows with the square of the frequency in kHz and is divided by
            // medium.Humidity, so a humidity of 0 makes it infinite.
            double airAbsorption = 0.068096d * System.Math.Pow(frequency / 1000d, 2d) / medium.Humidity;
            return 0.163d * volume / (airAbsorption * volume - area * System.Math.Log(1d - absorption));
        }

        /// <summary>
        /// Solves the formula of ComputeReverberationTime for the absorption, so passing its result
        /// back with the same frequency, volume, area and medium returns the original coefficient;
        /// in its example, a time of about 0.727 gives back about 0.2.
        /// </summary>
        public static double ComputeAbsorptionCoefficient(double frequency, double reverberationTime, double volume, double area, IAirMedium medium)
        {
            double airAbsorption = 0.068096d * System.Math.Pow(frequency / 1000d, 2d) / medium.Humidity;
            return 1d - System.Math.Exp(((airAbsorption * volume) - (0.163d * volume / reverberationTime)) / area);
        }

        /// <summary>
        /// Returns 0.163·V / (S·alpha + m·V), with the same air term as ComputeReverberationTime;
        /// its example values give 16.3 / (20 + 0.113) ≈ 0.810.
        /// </summary>
        public static double ComputeEquivalentAbsorption(double frequency, double absorption, double volume, double area, IAirMedium medium)
        {
            double airAbsorption = 0.068096d * System.Math.Pow(frequency / 1000d, 2d) / medium.Humidity;
            return 0.163d * volume / (area * absorption + airAbsorption * volume);
        }

        /// <summary>
        /// Example: V = 100, S = 100 and alpha = 0.2 give 16.3 / 20 = 0.815; a zero area or
        /// absorption divides by zero and yields infinity.
        /// </summary>
        public static double ComputeSabineTime(double absorption, double volume, double area)
        {
            return 0.163d * volume / (area * absorption);
        }

        /// <summary>
        /// Evaluates the same 0.163·V / (S·alpha) expression as ComputeSabineTime.
        /// </summary>
        public static double ComputeSabineTimeByArea(double absorption, double volume, double area)
        {
            return 0.163d * volume / (area * absorption);
        }

        /// <summary>
        /// Returns the smallest of maximum + 0.005, 2·sqrt(volume)·0.001 and mean + 0.025. The
        /// volume term is used only when volume is positive. ComputeCombinedLevelCore passes the
        /// latest and the energy-weighted mean delay and uses the result as the time at which the
        /// reverberant tail starts.
        /// </summary>
        public static double ComputeLowerBoundDistance(double maximum, double mean, double volume)
        {
            double result = maximum + 0.005d;
            double candidate;
            if (volume > 0d)
            {
                double volumeBound = 2d * System.Math.Sqrt(volume) * 0.001d;
                if (volumeBound < result)
                {
                    result = volumeBound;
                }
            }
            // Example: maximum 0.02, mean 0.01 and volume 100 give candidates 0.025, 0.02 and
            // 0.035, so 0.02 is returned.
            candidate = mean + 0.025d;
            if (candidate < result)
            {
                result = candidate;
            }
            return result;
        }

        /// <summary>
        /// Fraction of the exponentially decaying energy that falls between the start and end time.
        /// </summary>
        public static double ComputeBandAbsorption(double startTime, double endTime, double arrivalTime, double reverberationTime)
        {
            double result = 0.0d;
            // A non-positive reverberation time, an interval ending at or before the arrival, or
            // an empty interval all give 0, which also keeps the divisions below away from zero.
            if (reverberationTime <= 0d)
            {
                return result;
            }
            if (endTime <= arrivalTime || startTime >= endTime)
            {
                return result;
            }
            double startExponent, endExponent;
            // No energy exists before the arrival, so an interval that starts earlier is counted
            // from the arrival.
            if (startTime < arrivalTime)
            {
                startExponent = 0.0d;
            }
            else
            {
                // 13.8 / T is the decay rate at which energy falls to exp(-13.8) ≈ 10^-6, that is
                // 60 dB, after one reverberation time.
                startExponent = 13.8d * (startTime - arrivalTime) / reverberationTime;
            }
            endExponent = 13.8d * (endTime - arrivalTime) / reverberationTime;
            // Example: arrival 0.05, start 0.1, end 100 and T 0.69 give a start exponent of 1.0
            // and a very large end exponent, so about exp(-1) ≈ 0.368 of the energy lies in the
            // interval.
            result = System.Math.Exp(-startExponent) - System.Math.Exp(-endExponent);
            return result;
        }

        public static double ComputeEquivalentArea(double absorption, double power, double reverberationTime, double volume)
        {
            double result = 0d;

            // An absorption outside the open range 0 to 1, or a non-positive power, time or
            // volume, returns 0.
            if (absorption >= 1.0d || absorption <= 0.0d || reverberationTime <= 0.0d || power <= 0.0d || volume <= 0.0d)
            {
                return result;
            }
            // Example: alpha 0.2, power 1, time 1 and volume 100 give 0.8·4 / 16.3 ≈ 0.196.
            // ComputeCombinedLevelCore adds this value to the linear 10^(L/10) energies of the
            // direct sound.
            result = (1.0d - absorption) * power * reverberationTime * 4.0d / (0.163d * volume);
            return result;
        }

        public static void ComputeImpulseResponseMatrix(double[] delays, double[,] levels, double offset, double[] reverberationTimes, double[] reverberantEnergies, out double[,] matrix)
        {
            double[,] transfer;
            // With no sources the matrix is returned filled with zeros.
            if (delays.Length == 0)
            {
                matrix = new double[7, 14];
                return;
            }
            matrix = new double[7, 14];
            double start;
            start = offset;
            // Weights for the three third-octave bands that make up one octave; they sum to 1.
            double[] bandWeights = new double[3] { 0.259921049894873d, 0.327480002073326d, 0.412598948031801d };
            double correction, ratio;
            for (int octave = 0; octave < 7; octave++)
            {
                double[] directEnergies = new double[delays.Length];
                // Octave k covers third-octave bands 3k to 3k+2, so octave 6 reads bands 18 to 20,
                // and levels, reverberationTimes and reverberantEnergies need at least 21 bands.
                int centerBand = 3 * octave + 1;
                double reverberant = 0.0d;
                double decayRate = 0.0d;
                for (int band = centerBand - 1; band <= (centerBand + 1); band++)
                {
                    double energy = reverberantEnergies[band];
                    double reverberationTime = reverberationTimes[band];
                    // Bands with no reverberation time or no energy add nothing to the tail, which
                    // keeps the 13.8 / T division away from zero.
                    if (reverberationTime > 0.0d && energy > 0.0d)
                    {
                        // Because start equals offset, ComputeBandAbsorption measures from the
                        // arrival to 100 s, which is close to 1 for ordinary reverberation times.
                        // The tail energy is therefore about the band-weighted sum of
                        // reverberantEnergies, and decayRate is the band-weighted 13.8 / T.
                        reverberant += bandWeights[band - centerBand + 1] * energy * ComputeBandAbsorption(start, 100.0d, offset, reverberationTime);
                        decayRate += bandWeights[band - centerBand + 1] * 13.8d / reverberationTime;
                    }
                    for (int source = 0; source < delays.Length; source++)
                    {
                        // Direct sound is summed per source as band-weighted linear energy
                        // 10^(L/10).
                        directEnergies[source] = directEnergies[source] + bandWeights[band - centerBand + 1] * System.Math.Pow(10.0d, levels[source, band] / 10d);
                    }
                }

                transfer = new double[2, 16];
                // Column index of transfer holds the real part (row 0) and the imaginary part (row
                // 1) of the Fourier transform of the energy response at
                // modulationFrequencies[index]. Index 0 is 0 Hz and so holds the total energy.
                for (int index = 0; index < 15; index++)
                {
                    double omega = 6.283185307179586d * modulationFrequencies[index];
                    double cosine = System.Math.Cos(omega * start);
                    double sine = System.Math.Sin(omega * start);
                    if (reverberant > 0.0d)
                    {
                        // The tail is reverberant·decayRate·exp(-decayRate·(t - start)) for t ≥
                        // start, whose transform is reverberant·decayRate·e^(iω·start) /
                        // (decayRate - iω). These two lines are its real and imaginary parts, and
                        // at ω = 0 they reduce to reverberant.
                        transfer[0, index] = transfer[0, index] + reverberant * decayRate * (decayRate * cosine - omega * sine) / (decayRate * decayRate + omega * omega);
                        transfer[1, index] = transfer[1, index] + reverberant * decayRate * (decayRate * sine + omega * cosine) / (decayRate * decayRate + omega * omega);
                    }
                    for (int source = 0; source < directEnergies.Length; source++)
                    {
                        // Each source is a single arrival at its delay and contributes
                        // energy·e^(iω·delay).
                        transfer[0, index] = transfer[0, index] + System.Math.Cos(omega * delays[source]) * directEnergies[source];
                        transfer[1, index] = transfer[1, index] + System.Math.Sin(omega * delays[source]) * directEnergies[source];
                    }
                }
                correction = 0.0d;
                // Column m - 1 receives |H(ω_m)| / H(0) for the modulation frequencies 0.63 to
                // 12.5 Hz. A single source with no tail gives 1 in every column, and a
                // non-positive total leaves the ratio at 0.
                for (int modulation = 1; modulation < 15; modulation++)
                {
                    ratio = 0.0d;
                    if (transfer[0, 0] + 2.0d * correction > 0.0d)
                    {
                        ratio = System.Math.Sqrt(transfer[0, modulation] * transfer[0, modulation] + transfer[1, modulation] * transfer[1, modulation]) / (transfer[0, 0] + 2.0d * correction);
                    }
                    matrix[octave, modulation - 1] = ratio;
                }
            }
        }

        public static void ComputeRadiatedPower(double[] levels, double[] references, out double[] powers)
        {
            powers = new double[levels.Length];
            double difference;
            for (int band = 0; band < levels.Length; band++)
            {
                difference = (levels[band] - references[band]);
                // Example: a difference of 0 dB gives 4π ≈ 12.57 and 10 dB gives about 125.7;
                // references must be at least as long as levels.
                powers[band] = 4.0d * System.Math.PI * System.Math.Pow(10.0d, difference / 10.0d);
            }
        }

        /// <summary>
        /// Runs ComputeCombinedLevelCore without the WeightingA masking step.
        /// </summary>
        public static double ComputeCombinedLevel(double[] delays, double[,] levels, double[,] powers, double[] reverberationTimes, double[] absorptions, double volume, double reserved, double[] noiseLevels, AcousticMath.SummationMode mode)
        {
            return ComputeCombinedLevelCore(delays, levels, powers, reverberationTimes, absorptions, volume, reserved, noiseLevels, mode, false);
        }

        /// <summary>
        /// Computes the weighted score from the sources, the reverberation and the background noise.
        /// </summary>
        /// <returns> Value between 0 and 1 </returns>
        public static double ComputeCombinedLevelCore(double[] delays, double[,] levels, double[,] powers, double[] reverberationTimes, double[] absorptions, double volume, double reserved, double[] noiseLevels, AcousticMath.SummationMode mode, bool applyMasking)
        {
            double maxDelay = 0.0d;
            double meanDelay = 0.0d;
            double totalWeight = 0.0d;

            // Finds the latest delay and the mean delay weighted by each source's linear energy in
            // third-octave band 10.
            for (int source = 0; source < delays.Length; source++)
            {
                if (delays[source] > maxDelay)
                {
                    maxDelay = delays[source];
                }
                meanDelay += delays[source] * System.Math.Pow(10d, levels[source, 10] / 10d);
                totalWeight += System.Math.Pow(10d, levels[source, 10] / 10d);
            }
            // With no sources totalWeight stays 0 and meanDelay becomes NaN, which the less-than
            // comparisons in ComputeLowerBoundDistance never select.
            meanDelay /= totalWeight;
            double offset;
            offset = ComputeLowerBoundDistance(maxDelay, meanDelay, volume);
            double[] reverberantEnergies;
            double[,] matrix;
            double[] signalToNoise, bandLevels, bandIndices;
            double score;
            // Each band's tail energy uses the power summed over all sources. reverberationTimes
            // sets the band count, and absorptions and the second dimension of powers must have at
            // least as many entries.
            reverberantEnergies = new double[reverberationTimes.Length];
            for (int band = 0; band < reverberantEnergies.Length; band++)
            {
                double power = 0.0d;
                for (int source = 0; source < delays.Length; source++)
                {
                    power += powers[source, band];
                }
                reverberantEnergies[band] = ComputeEquivalentArea(absorptions[band], power, reverberationTimes[band], volume);
            }

            ComputeImpulseResponseMatrix(delays, levels, offset, reverberationTimes, reverberantEnergies, out matrix);

            signalToNoise = new double[7];
            bandLevels = new double[7];
            double signal, noise;
            // Per octave, signal is the unweighted sum of tail and direct energies over its three
            // third-octave bands, and noise is the sum of the noise energies. bandLevels feeds the
            // masking step and signalToNoise feeds the factors. Zero noise with a positive signal
            // makes the ratio infinite and the factor 1.
            for (int octave = 0; octave < 7; octave++)
            {
                signal = 0.0d;
                noise = 0.0d;

                int centerBand = 3 * octave + 1;
                for (int band = centerBand - 1; band <= (centerBand + 1); band++)
                {
                    signal += reverberantEnergies[band];
                    for (int source = 0; source < delays.Length; source++)
                    {
                        signal += System.Math.Pow(10.0d, levels[source, band] / 10d);
                    }
                    noise += System.Math.Pow(10.0d, noiseLevels[band] / 10d);
                }
                bandLevels[octave] = 10.0d * System.Math.Log10(signal);
                signalToNoise[octave] = 10.0d * System.Math.Log10(signal / noise);
            }
            // Each octave ratio becomes a factor between 0 and 1; for example, 10 dB gives about
            // 0.909.
            DbToProbability(signalToNoise, out bandIndices);

            // WeightingA factors lie between 0 and 1, so masking can only lower the band factors.
            if (applyMasking)
            {
                double[] weights = ComputeWeightingCurve(bandLevels, AcousticMath.WeightingCurve.CurveAMasking);
                for (int band = 0; band < weights.Length; band++)
                {
                    bandIndices[band] *= weights[band];
                }
            }

            // Scaling a row by its band factor lowers every modulation ratio of that octave before
            // ComputeWeightedScore turns them into apparent signal-to-noise ratios and one score.
            for (int row = 0; row < matrix.GetLength(0); row++)
            {
                for (int column = 0; column < matrix.GetLength(1); column++)
                {
                    matrix[row, column] *= bandIndices[row];
                }
            }
            ComputeWeightedScore(matrix, mode, out score);
            return score;
        }

        /// <summary>
        /// Values of 1 or more return 0 and values of 0 or less return 100; values in between
        /// follow the exponential below, limited to 1..100.
        /// </summary>
        public static double ComputeExponentialRatio(double value)
        {
            if (value >= 1d)
            {
                return 0d;
            }
            if (value <= 0d)
            {
                return 100d;
            }
            // Example: v = 0.5 gives exp(0.4482 / 0.1845) ≈ 11.35. Just below v = 1 the
            // exponential gives about 0.755, which the lower limit raises to 1.
            double result = System.Math.Exp((0.9482d - value) / 0.1845d);
            if (result < 1)
            {
                return 1;
            }
            if (result > 100d)
            {
                return 100d;
            }
            return result;
        }

        /// <summary>
        /// Returns 0 at or below 0.1, 1 at or above 1, and 1 + log10(v) between them. The middle
        /// formula gives 0 at 0.1 and 1 at 1, so the curve is continuous; v = 0.5 gives about
        /// 0.699.
        /// </summary>
        public static double ComputeLogScale(double value)
        {
            if (value >= 1d)
            {
                return 1d;
            }
            if (value <= 0.1d)
            {
                return 0d;
            }
            return 1d + System.Math.Log10(value);
        }

        /// <summary>
        /// Builds an AirMedium over a fresh AtmosphereState and a metric scale from
        /// LogScaleFactory, then sets the humidity through CachedAtmosphere, which forwards the
        /// value and marks the absorption cache stale.
        /// </summary>
        internal static void InitializeAirMedium()
        {
            AirMedium medium = new AirMedium(new AtmosphereState(), LogScaleFactory.Create(LogScaleFactory.LogResolution.Metric));
            medium.Humidity = 60.0d;
        }

        /// <summary>
        /// Every column of an octave row gets the same factor from DbToProbability, so
        /// AverageProbabilities recovers each band level clipped to ±15 dB. Seven levels of 0 dB
        /// give band indices of 0.5 and a score of 0.5 in either mode; levels of 15 dB or more give
        /// 1.
        /// </summary>
        internal static double ComputeSpectrumScore(double[] levels, AcousticMath.SummationMode mode)
        {
            double[,] matrix = new double[7, 14];
            for (int row = 0; row < matrix.GetLength(0); row++)
            {
                for (int column = 0; column < matrix.GetLength(1); column++)
                {
                    matrix[row, column] = 1d;
                }
            }
            double[] probabilities;
            DbToProbability(levels, out probabilities);
            for (int row = 0; row < matrix.GetLength(0); row++)
            {
                for (int column = 0; column < matrix.GetLength(1); column++)
                {
                    matrix[row, column] = matrix[row, column] * probabilities[row];
                }
            }
            double score;
            ComputeWeightedScore(matrix, mode, out score);

            return score;
        }

        /// <summary>
        /// Applies one level to all seven octave bands. Equal band indices score the same in both
        /// modes, so the result is (level clipped to ±15 + 15) / 30; for example, 5 dB gives about
        /// 0.667.
        /// </summary>
        internal static double ComputeUniformScore(double level, AcousticMath.SummationMode mode)
        {
            double[] levels = new double[7];
            for (int band = 0; band < levels.GetLength(0); band++)
            {
                levels[band] = level;
            }
            double score;
            score = ComputeSpectrumScore(levels, mode);
            return score;
        }

        internal static void SweepLevelsDown()
        {
            double start = 20.0d;
            double end = (-20.0d);
            double step = (-1.0d);

            for (double level = start; level >= end; level += step)
            {
            }
        }

        internal static void ComputeSampleScore()
        {
            double[] levels = new double[7] { 132.9d, 132.9d, 129.2d, 123.2d, 117.2d, 111.2d, 105.2d };
            double[,] matrix = new double[7, 14];
            for (int row = 0; row < matrix.GetLength(0); row++)
            {
                for (int column = 0; column < matrix.GetLength(1); column++)
                {
                    matrix[row, column] = 1d;
                }
            }

            double[] weights = ComputeWeightingCurve(levels, AcousticMath.WeightingCurve.CurveB);
            for (int row = 0; row < matrix.GetLength(0); row++)
            {
                for (int column = 0; column < matrix.GetLength(1); column++)
                {
                    matrix[row, column] = matrix[row, column] * weights[row];
                }
            }
            double score;
            ComputeWeightedScore(matrix, AcousticMath.SummationMode.Correlated, out score);

        }

        /// <summary>
        /// Rows hold WeightingB factors computed from levels, not DbToProbability factors. The
        /// score therefore depends on each level against its WeightingB threshold and on masking
        /// from the band below, with each factor f read by AverageProbabilities as
        /// 10·log10(f/(1-f)).
        /// </summary>
        internal static double ComputeWeightedSpectrumScore(double[] levels, AcousticMath.SummationMode mode)
        {
            double[,] matrix = new double[7, 14];
            for (int row = 0; row < matrix.GetLength(0); row++)
            {
                for (int column = 0; column < matrix.GetLength(1); column++)
                {
                    matrix[row, column] = 1d;
                }
            }
            double[] weights = ComputeWeightingCurve(levels, AcousticMath.WeightingCurve.CurveB);
            for (int row = 0; row < matrix.GetLength(0); row++)
            {
                for (int column = 0; column < matrix.GetLength(1); column++)
                {
                    matrix[row, column] = matrix[row, column] * weights[row];
                }
            }
            double score;
            ComputeWeightedScore(matrix, mode, out score);
            return score;
        }

        /// <summary>
        /// Spectrum shapes used by ComputeFilteredLevel both as the target shape and as the filter
        /// applied to it.
        /// </summary>
        internal enum SourceCategory
        {
            Flat, Pink, Weighted, Reverberant
        }

        internal static double ComputeFilteredLevel(SourceCategory target, double level, SourceCategory spectrum, AcousticMath.SummationMode mode)
        {
            double[] adjusted = new double[7];
            double[] pinkOffsets = new double[7] { 0d, (-3.0d), (-6.0d), (-9.0d), (-12.0d), (-15.0d), (-18.0d) };
            double[] flatOffsets = new double[7];
            double[] weightedOffsets = new double[7] { (-16.1d), (-8.6d), (-3.2d), 0d, 1.2d, 1.0d, (-1.1d) };
            double[] speechOffsets = new double[7] { 2.9d, 2.9d, (-0.8d), (-6.8d), (-12.8d), (-18.8d), (-24.8d) };
            double[] baseLevels = new double[7] { 0d, 3.0d, 6.0d, 9.0d, 12.0d, 15.0d, 18.0d };
            double[] pinkLevels = new double[7];
            double[] flatLevels = new double[7];
            double[] weightedLevels = new double[7];
            double[] speechLevels = new double[7];
            double[] filter;
            double gain, score;
            // Flat levels rise 3 dB per band from 0. Pink levels are 0 dB in every band because
            // the pink offsets cancel that rise. Weighted levels add the weighted offsets, and
            // speech levels are level plus the speech offsets.
            for (int band = 0; band < baseLevels.Length; band++)
            {
                pinkLevels[band] = baseLevels[band] + pinkOffsets[band];
                flatLevels[band] = baseLevels[band] + flatOffsets[band];
                weightedLevels[band] = baseLevels[band] + weightedOffsets[band];
                speechLevels[band] = level + speechOffsets[band];
            }
            // The spectrum argument picks the offset table that acts as the filter; any value not
            // listed uses the speech offsets.
            switch (spectrum)
            {
                case SourceCategory.Flat:
                    filter = flatOffsets;
                    break;
                case SourceCategory.Pink:
                    filter = pinkOffsets;
                    break;
                case SourceCategory.Weighted:
                    filter = weightedOffsets;
                    break;
                case SourceCategory.Reverberant:
                default:
                    filter = speechOffsets;
                    break;
            }
            // gain first accumulates the linear energy of the target shape after filtering; it is
            // then turned into the dB shift that makes that filtered total equal level.
            gain = 0.0d;
            for (int band = 0; band < filter.Length; band++)
            {
                switch (target)
                {
                    case SourceCategory.Flat:
                        gain += System.Math.Pow(10.0d, (filter[band] + flatLevels[band]) / 10.0d);
                        break;
                    case SourceCategory.Pink:
                        gain += System.Math.Pow(10.0d, (filter[band] + pinkLevels[band]) / 10.0d);
                        break;
                    case SourceCategory.Weighted:
                        gain += System.Math.Pow(10.0d, (filter[band] + weightedLevels[band]) / 10.0d);
                        break;
                    case SourceCategory.Reverberant:
                        gain += System.Math.Pow(10.0d, (filter[band] + speechLevels[band]) / 10.0d);
                        break;
                }
            }
            // Example: target Pink with spectrum Flat sums seven bands of 0 dB, and 10·log10(7) ≈
            // 8.45, so gain = level - 8.45 and every adjusted band sits 8.45 dB below level.
            gain = 10.0d * System.Math.Log10(System.Math.Pow(10.0d, level / 10.0d) / gain);
            for (int band = 0; band < adjusted.Length; band++)
            {
                switch (target)
                {
                    case SourceCategory.Flat:
                        adjusted[band] = flatLevels[band] + gain;
                        break;
                    case SourceCategory.Pink:
                        adjusted[band] = pinkLevels[band] + gain;
                        break;
                    case SourceCategory.Weighted:
                        adjusted[band] = weightedLevels[band] + gain;
                        break;
                    case SourceCategory.Reverberant:
                        adjusted[band] = speechLevels[band] + gain;
                        break;
                }
            }
            // The shifted target shape is scored through WeightingB factors.
            score = ComputeWeightedSpectrumScore(adjusted, mode);
            return score;
        }

        internal static void IterateFrequencyRange(double start, double end, double step)
        {
            double value = 0.0d;
            for (value = start; value <= end; value += step)
            {
            }
        }

        internal static void IterateLevelRange(double start, double end, double step)
        {
            double value = 0.0d;
            for (value = start; value <= end; value += step)
            {
            }
        }

        internal static void SweepRangeUpA()
        {
            double start = 30.0d;
            double end = 120.0d;
            double step = 10.0d;
            double value = 0.0d;
            for (value = start; value <= end; value += step)
            {
            }
        }

        internal static void SweepRangeUpB()
        {
            double start = 0.0d;
            double end = 130.0d;
            double step = 1.0d;
            double value = 0.0d;
            for (value = start; value <= end; value += step)
            {
            }
        }
    }
}
