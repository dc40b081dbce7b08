/*
 * Holds one noise level per band of a sampled scale, and lets callers view and edit it per band,
 * per octave (each three bands) or as one broadband value, chosen by LevelType. SetBandLevel
 * spreads a level's power evenly over the bands it covers. GetLevel and SumPowerRange combine
 * bands again by adding their powers. Values persist through Load and Save with indexed keys, and
 * a plain text format covers the bands from 100 Hz to 10 kHz. SumPowerRange caches its last
 * result, and SetBandLevel, Load and CopyTo reset the cached total to NaN so the next call
 * recomputes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Numerics;
using S3;
using S4.Core;


namespace Licensing
{
    /// <summary>
    /// A class representing noise levels per frequency band
    /// </summary>
    class NoiseSpectrum : Persistence2.IPersistable
    {
		/// <summary>
		/// Supplies the band count and frequency lookups. Export, import and the level labels cast
		/// it to OctaveScale, so those throw InvalidCastException for other scale types.
		/// </summary>
		readonly s3.SampledScale m_Context;
		/// <summary>
		/// Band range and result of the last SumPowerRange call. A NaN total marks the cache as
		/// invalid whatever the range fields hold.
		/// </summary>
		int m_CachedFrom;
		int m_CachedTo;
		double m_CachedTotal;
        /// <summary>
        /// Static, so every instance shares these defaults. CollapseToTotal reads both.
        /// </summary>
        static double s_DefaultNoiseLevel;
		static string s_DefaultFile;
		Level m_LevelType;
        List<double> m_Values;

        static NoiseSpectrum()
        {
            s_DefaultNoiseLevel = 50;
            s_DefaultFile = "";
        }
	
        /// <summary>
        /// Creates one zero level per band of the context. A null context leaves the list empty,
        /// and the file import and export then fail on the null context.
        /// </summary>
        public NoiseSpectrum(s3.SampledScale context)
        {
            m_CachedFrom = m_CachedTo = -1;
            m_CachedTotal = double.NaN;
            this.Values = new List<double>();
            m_Context = context;
            if (m_Context != null)
            {
                for (int band = 0; band < m_Context.BandCount; band++)
                {
                    this.Values.Add(0);
                }
            }
            this.LevelType = Level.PerBand;
        }

        static public double DefaultNoiseLevel
        {
            get { return NoiseSpectrum.s_DefaultNoiseLevel; }
            set { NoiseSpectrum.s_DefaultNoiseLevel = value; }
        }

        static public string DefaultFile
        {
            get { return NoiseSpectrum.s_DefaultFile; }
            set { NoiseSpectrum.s_DefaultFile = value; }
        }

        public Level LevelType 
        { 
            get { return m_LevelType; } 
            set { m_LevelType = value; } 
        }

        /// <summary>
        /// Iterates over all noise levels
        /// </summary>
        public IEnumerable<TripleValue> Levels
        {
            // Builds a new list on each read, so callers get a snapshot. The entry count and what
            // each entry means depend on LevelType at that moment.
            get
            {
                List<TripleValue> levels = new List<TripleValue>();
                for (int index = 0; index < GetLevelCount(); index++)
                    levels.Add(new TripleValue(index, GetLevelLabel(index), GetLevel(index)));
                return levels;
            }
        }
		
		/// <summary>
		/// Gets the noise context
		/// </summary>
		public s3.SampledScale MeasurementContext { get { return m_Context; } }

        List<double> Values
        {
            get { return m_Values; }
            set { m_Values = value; }
        }

        /// <summary>
        /// Gets the total level for a band range
        /// </summary>
        /// <param name="firstBand">the first band of the range</param>
        /// <param name="lastBand">the last band of the range</param>
        public double SumPowerRange(int firstBand, int lastBand)
        {
            // Returns the cached total only when both ends of the range match and the total has
            // not been invalidated.
            if (firstBand == m_CachedFrom && lastBand == m_CachedTo && !double.IsNaN(m_CachedTotal))
                return m_CachedTotal;

            double power = 0.0;
			// Both bounds are inclusive. Each level is turned back into power and the powers are
			// added, so two bands at 60 dB add 2,000,000 before PowerToDb converts the sum back to
			// a level. A band index outside the list throws.
			for (int band = firstBand; band <= lastBand; band++)
				power += Math.Pow(10, (0.1 * Values[band]));
            m_CachedTotal = DecibelConverter.PowerToDb(power);
            m_CachedTo = lastBand;
            m_CachedFrom = firstBand;
            return m_CachedTotal;
        }

        /// <summary>
        /// Reset the noise level levels
        /// </summary>
        public void CollapseToTotal()
        {
            // Setting Broadband first makes SetBandLevel spread DefaultNoiseLevel over all bands.
            // The default file, if one is set, then overwrites those values and may also change
            // LevelType.
            this.LevelType = Level.Broadband;
            SetBandLevel(0, DefaultNoiseLevel);
            LoadFromDefaultFile(DefaultFile);
        }

        /// <summary>
        /// Clones this instance
        /// </summary>
        /// <returns>A clone of this instance</returns>
        public NoiseSpectrum Clone()
        {
            // The new instance starts with a zeroed list of the context's band count. The copy is
            // by index and relies on both lists having the same length. The cache is not copied.
            NoiseSpectrum clone = new NoiseSpectrum(m_Context)
            {
                LevelType = this.LevelType
            };

            for (int band = 0; band < this.Values.Count; band++)
            {
                clone.Values[band] = this.Values[band];
            }
            return clone;
        }

        /// <summary>
        /// Clones this instance into the specified instance
        /// </summary>
        /// <param name="clone">The clone of this instance</param>
        public void CopyTo(NoiseSpectrum clone)
        {
            // Only the target's cache is invalidated. The target's list must be at least as long
            // as this one's or the indexed write throws.
            clone.m_CachedTotal = double.NaN;
            clone.LevelType = this.LevelType;
            for (int band = 0; band < this.Values.Count; band++)
            {
                clone.Values[band] = this.Values[band];
            }
        }

        /// <summary>
        /// Saves the noise to the specified file
        /// </summary>
        /// <param name="path"></param>
        public void ExportToFile(string path)
        {
            // Writes a title line, a blank line, then one line per band from 100 Hz to 10 kHz as
            // frequency, "Hz", a tab and "Noise = " with two decimals. ImportFromFile reads
            // exactly this layout.
            string text = "TELVETIX 4.0 User Defined Noise Vs 1.0" + Environment.NewLine
                + Environment.NewLine;
            int first = m_Context.IndexOfFrequency(100d);
            for (int last = m_Context.IndexOfFrequency(10000d), band = first; band <= last; band++)
            {
                text += string.Format("{0}Hz\tNoise = {1:F2}" + Environment.NewLine, ((s3.OctaveScale)m_Context).FormatFrequency(band, false),
                    this.Values[band]);
            }
            using (StreamWriter writer = new StreamWriter(path))
            {
                writer.Write(text);
            }
        }

        /// <summary>
        /// Loads the noise from the specified file
        /// </summary>
        /// <param name="path"></param>
        public void ImportFromFile(string path)
        {
            // Values are parsed into a copy and written back only at the end, so an exception
            // partway through leaves this instance unchanged.
            NoiseSpectrum imported = Clone();
            string[] lines = File.ReadAllLines(path);
            // Start at frequency 100
            int first = m_Context.IndexOfFrequency(100d);
            int last = m_Context.IndexOfFrequency(10000d);
            for (int band = first; band <= last; band++)
            {
                // Increment by two so we ignore text and title
                int lineIndex = band - first + 2;
                // Data starts at the third line, so the band at 100 Hz reads line index 2. A file
                // with too few lines throws IndexOutOfRangeException here.
                string line = lines[lineIndex];
                int position = line.IndexOf("Hz", StringComparison.Ordinal);
                if (position < 0)
                {
                    throw new ErrorCodeException(lineIndex + 1);
                }
                // The text before "Hz" must equal the label the scale gives for that band.
                // Otherwise the error reports the one-based line number.
                if (line.Substring(0, position).Trim() != string.Format("{0}", ((s3.OctaveScale)m_Context).FormatFrequency(band, false)))
                {
                    throw new ErrorCodeException(lineIndex + 1);
                }
                position = line.IndexOf("=", StringComparison.Ordinal);
                if (position < 0)
                {
                    throw new SlotException(lineIndex + 1);
                }
                // Everything after the first "=" is parsed as the level.
                imported.Values[band] = Persistence2.PropertyStore.ParseDouble(line.Substring(position + 1).Trim());
            }
            // Everything up to 100 takes the values at 100
            for (int i = 0; i < first; i++)
            {
                // Bands below 100 Hz copy the 100 Hz value, and bands above 10 kHz copy the 10 kHz
                // value in the next loop.
                imported.Values[i] = imported.Values[first];
            }
            for (int j = last + 1; j < this.Values.Count; j++)
            {
                imported.Values[j] = imported.Values[last];
            }
            imported.CopyTo(this);
        }

        /// <summary>
        /// Reads a noise from an XML Stream.
        /// </summary>
        /// <param name="reader">XML Stream to read the noise from.</param>
        /// <param name="prefix">Prefix of all properties related to the noise</param>
        public void Load(Persistence2.IValueStore reader, string prefix)
        {
            // A missing key falls back to the current value. The loop is bounded by this
            // instance's band count, so stored bands beyond it are ignored.
            m_CachedTotal = double.NaN;
            this.LevelType = (Level)reader.GetValue(prefix + ".Bandwidth", (int)this.LevelType);
            for (int band = 0; band < this.Values.Count; band++)
                this.Values[band] = reader.GetValue(prefix + ".N[" + band.ToString() + "]", this.Values[band]);
        }

        /// <summary>
        /// Writes the noise to the specified XML Stream.
        /// </summary>
        /// <param name="writer">XML Stream to write the noise to.</param>
        /// <param name="prefix">The prefix of all properties</param>
        public void Save(Persistence2.IValueStore writer, string prefix)
        {
            writer.SetValue(prefix + ".Bandwidth", (int)this.LevelType);
            for (int band = 0; band < this.Values.Count; band++)
                writer.SetValue(prefix + ".N[" + band.ToString() + "]", this.Values[band]);
        }

        /// <summary>
        /// Sets the noise for the certain context
        /// </summary>
        /// <param name="channel">the channel to adjust</param>
        /// <param name="value">the new noise level</param>
        public void SetBandLevel(int channel, double value)
        {
            // In PerOctave mode, channel is an octave index, and each of bands 3c to 3c+2 gets a
            // third of the power: for 60 dB each band holds 1,000,000/3. Broadband ignores channel
            // and divides the power by the band count. GetLevel then adds the shares back to the
            // level that was given.
            m_CachedTotal = double.NaN;
            double level;
            Level levelType = this.LevelType;
            switch (levelType)
            {
            case Level.PerBand:
                this.Values[channel] = value;
                break;
            case Level.PerOctave:
                level = DecibelConverter.PowerToDb(Math.Pow(10d, 0.1 * value) / 3d);
                for (int i = 0; i < 3; i++)
                {
                    this.Values[channel * 3 + i] = level;
                }
                break;
            case Level.Broadband:
                level = DecibelConverter.PowerToDb(Math.Pow(10d, 0.1 * value) / this.Values.Count);
                for (int band = 0; band < this.Values.Count; band++)
                {
                    this.Values[band] = level;
                }
                break;
            }
        }

        // Implementation
        private int GetLevelCount()
        {
            int count = 0;
            switch (this.LevelType)
            {
            case Level.PerBand:
                count = this.Values.Count;
                break;
            case Level.PerOctave:
                // Integer division: with 31 bands only 10 octave entries are listed, and band 30
                // appears in none of them, though Broadband and SumPowerRange still include it.
                count = this.Values.Count / 3;
                break;
            case Level.Broadband:
                count = 1;
                break;
            }
            return count;
        }

        private string GetLevelLabel(int index)
        {
            switch (this.LevelType)
            {
            case Level.PerBand:
                return ((s3.OctaveScale)m_Context).FormatFrequency(index, true);
            case Level.PerOctave:
                // Each octave is labelled with the middle band of its three.
                return ((s3.OctaveScale)m_Context).FormatFrequency(index * 3 + 1, true);
            default:
                return BRASATRA.Focus.Strings.NoiseLevelBroadband;
            }
        }
        private double GetLevel(int index)
        {
            double power = 0.0;
            Level levelType = this.LevelType;
            switch (levelType)
            {
            case Level.PerBand:
                return this.Values[index];
            case Level.PerOctave:
                for (int i = 0; i < 3; i++)
                {
                    power += Math.Pow(10, (0.1 * this.Values[index * 3 + i]));
                }
                return DecibelConverter.PowerToDb(power);
            default:
                for (int band = 0; band < this.Values.Count; band++)
                {
                    power += Math.Pow(10, (0.1 * this.Values[band]));
                }
                return DecibelConverter.PowerToDb(power);
            }
        }


        /// <summary>
        /// Does nothing for a null or empty path. Any failure while reading the file or loading
        /// from it is caught, and the exception is dropped. Values are read under the "NL" prefix.
        /// </summary>
        private void LoadFromDefaultFile(string path)
        {
            // Silently fail
            if (string.IsNullOrEmpty(path))
                return;
            try
            {
                Persistence2.PropertyStore bag;
                using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
                    bag = Persistence2.PropertyStore.ReadFrom(reader);
                Load(bag, "NL");
            }
            catch
            {
                
            }
        }
    }
}
