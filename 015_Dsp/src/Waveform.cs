/*
 * Stores one sequence of samples in one of four element types, chosen by a SampleFormat. The
 * format also sets a scale between stored and real values, plus either a clamp range or a periodic
 * wrap range. Values go in through SetSamples, which clamps or wraps, divides by the scale and
 * rounds for integer types. They come out through GetValue, ToArray and FillArray, multiplied by
 * the scale. Extrema are computed lazily: methods that change samples set extremaDirty, and the
 * next GetMaximum or GetMinimum rescans. Write and Read use a length-prefixed block, and Int16
 * data is compressed in it.
 */
using System;

namespace s3 {
	public class Waveform: IWritable, IReadable, IObjectProvider {
		public Waveform () {
			// Default: Double at scale 1 over the whole double range, not periodic, with zero
			// samples.
			Initialize(new SampleFormat(SampleType.Double, 1.0, double.MinValue, double.MaxValue), 0);
		}
		public Waveform (SampleFormat format, int length) {
			Initialize(format, length);
		}
		/// <summary>
		/// Only the sample and extrema arrays for the chosen type are allocated; the others stay
		/// null. That is why every method switches on the type.
		/// </summary>
		private void Initialize(SampleFormat format, int length) {
			sampleFormat = format;
			switch (sampleFormat.Type) {
				case SampleType.Int16:
					int16Samples = new short[length];
					int16Extrema = new short[2];
					break;
				case SampleType.Int32:
					int32Samples = new int[length];
					int32Extrema = new int[2];
					break;
				case SampleType.Single:
					singleSamples = new float[length];
					singleExtrema = new float[2];
					break;
				case SampleType.Double:
					doubleSamples = new double[length];
					doubleExtrema = new double[2];
					break;
			}
		}
		public void CopyTo(Waveform target) {
			// The format is cloned so the target and this instance don't share one SampleFormat
			// object.
			target.sampleFormat = sampleFormat.Clone();
			
			switch (sampleFormat.Type) {
				case SampleType.Int16:
					target.int16Samples = (short[])(int16Samples.Clone());
					// Extrema start as fresh arrays, and the dirty flag set below makes the target
					// rescan on first use.
					target.int16Extrema = new short[2];
					break;
				case SampleType.Int32:
					target.int32Samples = (int[])(int32Samples.Clone());
					target.int32Extrema = new int[2];
					break;
				case SampleType.Single:
					target.singleSamples = (float[])(singleSamples.Clone());
					target.singleExtrema = new float[2];
					break;
				case SampleType.Double:
					target.doubleSamples = VectorMath.Copy(doubleSamples) as double[];
					target.doubleExtrema = new double[2];
					break;
			}
			target.extremaDirty = true;
		}
		public Waveform Clone() {
			// Starts from the default Double instance, then CopyTo replaces its format and the
			// arrays for the copied type.
			Waveform result = new Waveform();
			this.CopyTo(result);
			return result;
		}
		public SampleFormat GetFormat() {
			return sampleFormat.Clone();
		}
		public int Length {
			get {
				switch (sampleFormat.Type) {
					case SampleType.Int16:
						return int16Samples.Length;
					case SampleType.Int32:
						return int32Samples.Length;
					case SampleType.Single:
						return singleSamples.Length;
					case SampleType.Double:
						return doubleSamples.Length;
					default:
						return 0;
				}
			}
		}
		public double GetValue(int index) {
			switch (sampleFormat.Type) {
				case SampleType.Int16:
					// Stored values are raw; the scale turns them into real values. For example,
					// Int16 raw 1234 at scale 0.01 returns 12.34.
					return sampleFormat.Scale * int16Samples[index];
				case SampleType.Int32:
					return sampleFormat.Scale * int32Samples[index];
				case SampleType.Single:
					return sampleFormat.Scale * singleSamples[index];
				case SampleType.Double:
					return sampleFormat.Scale * doubleSamples[index];
				default:
					return 0.0;
			}
		}
		public void ToArray(out double[] samples) {
			// The Double type copies its array directly. Every other type allocates Length entries
			// and lets FillArray convert them.
			if (sampleFormat.Type == SampleType.Double) {
				samples = (VectorMath.Copy(doubleSamples) as double[]);
				if (sampleFormat.Scale != 1.0) {
					FourierFacade.Transform(sampleFormat.Scale, samples);
				}
				return;
			}
			
			samples = new double[Length];
			this.FillArray(samples);
		}
		/// <summary>
		/// samples must already hold at least Length entries. Int32 and Single multiply each raw
		/// value by Scale. Int16 does so only when Scale is not 1; at scale 1 it uses the
		/// FourierFacade.Transform overload for shorts.
		/// </summary>
		public void FillArray(double[] samples) {
			switch (sampleFormat.Type) {
				case SampleType.Int16:
					if (sampleFormat.Scale != 1.0) {
						double factor = sampleFormat.Scale;
						for (int i = 0; i < int16Samples.Length; i++) {
							samples[i] = factor * int16Samples[i];
						}
						break;
					}
					
					FourierFacade.Transform(int16Samples, samples);
					break;
				case SampleType.Int32:
					for (int j = 0; j < int32Samples.Length; j++) {
						samples[j] = sampleFormat.Scale * int32Samples[j];
					}
					break;
				case SampleType.Single:
					for (int k = 0; k < singleSamples.Length; k++) {
						samples[k] = sampleFormat.Scale * singleSamples[k];
					}
					break;
				case SampleType.Double:
					doubleSamples.CopyTo(samples, 0);
					if (sampleFormat.Scale != 1.0) {
						FourierFacade.Transform(sampleFormat.Scale, samples);
					}
					break;
				default:
					samples = null;
					break;
			}
		}
		/// <summary>
		/// A non-periodic format clamps: with limits ±200, a value of 250 becomes 200. A periodic
		/// format leaves values strictly inside the range alone and hands the rest to MathUtil.Wrap
		/// with Maximum.
		/// </summary>
		private double Limit(double value) {
			double result = value;
			if (!sampleFormat.Periodic) {
				if (result < sampleFormat.Minimum) {
					result = sampleFormat.Minimum;
				} else {
					if (result > sampleFormat.Maximum) {
						result = sampleFormat.Maximum;
					}
				}
			} else {
				if (result >= sampleFormat.Maximum || result <= sampleFormat.Minimum) {
					result = MathUtil.Wrap(result, sampleFormat.Maximum);
				}
			}
			
			return result;
		}
		public void SetSamples(double[] samples) {
			double value = 0.0;
			// Real values are divided by the scale on the way in, for example 12.34 at scale 0.01
			// is stored as 1234.
			double inverseScale = 1.0 / sampleFormat.Scale;
			switch (sampleFormat.Type) {
				case SampleType.Int16:
					if (int16Samples.Length != samples.Length) {
						int16Samples = new short[samples.Length];
					}
					
					for (int i = 0; i < int16Samples.Length; i++) {
						value = samples[i];
						if (!sampleFormat.Periodic) {
							if (value < sampleFormat.Minimum) {
								value = sampleFormat.Minimum;
							} else {
								if (value > sampleFormat.Maximum) {
									value = sampleFormat.Maximum;
								}
							}
						} else {
							if (value >= sampleFormat.Maximum || value <= sampleFormat.Minimum) {
								// Periodic wrap with period 2·Maximum. With Maximum π, the value
								// 4.0 gives round(4/6.2832) = 1 and becomes 4 − 6.2832 = -2.2832,
								// stored as -2283 at scale 0.001.
								value -= 2.0 * sampleFormat.Maximum * Math.Round(value / (2.0 * sampleFormat.Maximum));
							}
						}
						
						// Math.Round rounds halves to even by default. Because of clamping or
						// wrapping, the result fits a short for the formats used here, such as
						// ±200 at 0.01 giving ±20000.
						int16Samples[i] = (short)Math.Round(inverseScale * value);
					}
					break;
				case SampleType.Int32:
					// Int32 and Single always get a new array, while Int16 and Double reuse theirs
					// when the length already matches.
					int32Samples = new int[samples.Length];
					for (int j = 0; j < int32Samples.Length; j++) {
						int32Samples[j] = (int)Math.Round(inverseScale * this.Limit(samples[j]));
					}
					break;
				case SampleType.Single:
					singleSamples = new float[samples.Length];
					for (int k = 0; k < singleSamples.Length; k++) {
						singleSamples[k] = (float)(inverseScale * this.Limit(samples[k]));
					}
					break;
				case SampleType.Double: {
						if (doubleSamples.Length != samples.Length) {
							doubleSamples = new double[samples.Length];
						}
						double minimum = sampleFormat.Minimum;
						double maximum = sampleFormat.Maximum;
						if (!sampleFormat.Periodic) {
							for (int l = 0; l < doubleSamples.Length; l++) {
								value = samples[l];
								if (value < minimum) {
									value = minimum;
								} else {
									if (value > maximum) {
										value = maximum;
									}
								}
								doubleSamples[l] = inverseScale * value;
							}
						} else {
							// Same wrap as the Int16 branch with the period and its inverse
							// hoisted out of the loop. It assumes the symmetric range that the
							// periodic constructor sets.
							double period = 2.0 * maximum;
							double inversePeriod = 1.0 / (2.0 * maximum);
							for (int m = 0; m < doubleSamples.Length; m++) {
								value = samples[m];
								if (value >= maximum || value <= minimum) {
									value -= period * Math.Round(value * inversePeriod);
								}
								doubleSamples[m] = inverseScale * value;
							}
						}
						break;
					}
			}
			
			this.extremaDirty = true;
		}
		/// <summary>
		/// Reads element 0 unguarded, so at least one sample must be present. An element above the
		/// current maximum cannot also be below the minimum, because both start at element 0; that
		/// is why the second test is an else.
		/// </summary>
		private void UpdateExtrema() {
			if (!this.extremaDirty) {
				return;
			}
			switch (sampleFormat.Type) {
				case SampleType.Int16:
					int16Extrema[0] = int16Samples[0];
					int16Extrema[1] = int16Samples[0];
					for (int i = 1; i < int16Samples.Length; i++) {
						if (int16Samples[i] > int16Extrema[1]) {
							int16Extrema[1] = int16Samples[i];
						} else {
							if (int16Samples[i] < int16Extrema[0]) {
								int16Extrema[0] = int16Samples[i];
							}
						}
					}
					break;
				case SampleType.Int32:
					int32Extrema[0] = int32Samples[0];
					int32Extrema[1] = int32Samples[0];
					for (int j = 1; j < int32Samples.Length; j++) {
						if (int32Samples[j] > int32Extrema[1]) {
							int32Extrema[1] = int32Samples[j];
						} else {
							if (int32Samples[j] < int32Extrema[0]) {
								int32Extrema[0] = int32Samples[j];
							}
						}
					}
					break;
				case SampleType.Single:
					singleExtrema[0] = singleSamples[0];
					singleExtrema[1] = singleSamples[0];
					for (int k = 1; k < singleSamples.Length; k++) {
						if (singleSamples[k] > singleExtrema[1]) {
							singleExtrema[1] = singleSamples[k];
						} else {
							if (singleSamples[k] < singleExtrema[0]) {
								singleExtrema[0] = singleSamples[k];
							}
						}
					}
					break;
				case SampleType.Double:
					doubleExtrema[0] = doubleSamples[0];
					doubleExtrema[1] = doubleSamples[0];
					for (int l = 1; l < doubleSamples.Length; l++) {
						if (doubleSamples[l] > doubleExtrema[1]) {
							doubleExtrema[1] = doubleSamples[l];
						} else {
							if (doubleSamples[l] < doubleExtrema[0]) {
								doubleExtrema[0] = doubleSamples[l];
							}
						}
					}
					break;
			}
			this.extremaDirty = false;
		}
		public double GetMaximum() {
			this.UpdateExtrema();
			switch (sampleFormat.Type) {
				case SampleType.Int16:
					// Extrema are kept in raw units and scaled only on the way out.
					return sampleFormat.Scale * int16Extrema[1];
				case SampleType.Int32:
					return sampleFormat.Scale * int32Extrema[1];
				case SampleType.Single:
					return sampleFormat.Scale * singleExtrema[1];
				case SampleType.Double:
					return sampleFormat.Scale * doubleExtrema[1];
				default:
					return 0.0;
			}
		}
		public double GetMinimum() {
			this.UpdateExtrema();
			switch (sampleFormat.Type) {
				case SampleType.Int16:
					return sampleFormat.Scale * int16Extrema[0];
				case SampleType.Int32:
					return sampleFormat.Scale * int32Extrema[0];
				case SampleType.Single:
					return sampleFormat.Scale * singleExtrema[0];
				case SampleType.Double:
					return sampleFormat.Scale * doubleExtrema[0];
				default:
					return 0.0;
			}
		}
		/// <summary>
		/// Round trip through real values, so the shifted values are clamped or wrapped again and
		/// requantized. For example, Int16 raw 1234 at 0.01 plus 0.01 becomes 1235.
		/// </summary>
		public void AddOffset(double offset) {
			if (offset == 0.0) {
				return;
			}
			double[] array;
			this.ToArray(out array);
			for (int i = 0; i < array.Length; i++) {
				array[i] += offset;
			}
			
			this.SetSamples(array);
		}
		/// <summary>
		/// A factor of exactly 1 returns without touching samples or the dirty flag.
		/// </summary>
		public void Scale(double factor) {
			if (factor == 1.0) {
				return;
			}
			switch (sampleFormat.Type) {
				case SampleType.Int16:
				case SampleType.Int32:
				case SampleType.Single: {
						double[] array;
						this.ToArray(out array);
						for (int i = 0; i < array.Length; i++) {
							array[i] *= factor;
						}
						this.SetSamples(array);
						break;
					}
				case SampleType.Double: {
						double value = 0.0;
						double inverseScale = 1.0 / sampleFormat.Scale;
						for (int j = 0; j < doubleSamples.Length; j++) {
							// Double samples are scaled in place: raw times Scale times factor
							// gives the real value, which is then clamped or wrapped and divided
							// back by Scale.
							value = doubleSamples[j] * sampleFormat.Scale * factor;
							if (!sampleFormat.Periodic) {
								if (value < sampleFormat.Minimum) {
									value = sampleFormat.Minimum;
								} else {
									if (value > sampleFormat.Maximum) {
										value = sampleFormat.Maximum;
									}
								}
							} else {
								if (value >= sampleFormat.Maximum || value <= sampleFormat.Minimum) {
									value -= 2.0 * sampleFormat.Maximum * Math.Round(value / (2.0 * sampleFormat.Maximum));
								}
							}
							
							doubleSamples[j] = inverseScale * value;
						}
						this.extremaDirty = true;
						break;
					}
			}
		}
		public void Write(IBinaryWriter writer) {
			// The patcher fills in the block length after the payload. Read expects that length to
			// be counted from the first byte of the length field.
			BlockLengthPatcher patcher = new BlockLengthPatcher(writer);
			patcher.BeginBlock();
			// Version 0 and reserved word 0, the only values Read accepts for the payload.
			writer.WriteInt16(0);
			writer.WriteInt16(0);
			int encoding = 0;
			
			switch (sampleFormat.Type) {
				case SampleType.Int16:
					// Only Int16 uses encoding 1, compressed. The other types write encoding 0
					// followed by raw values.
					encoding = 1;
					writer.WriteInt32(encoding);
					writer.WriteInt32(int16Samples.Length);
					short[] array;
					ByteCodec.Compress(int16Samples, true, 8, out array);
					// The packed length counts shorts; Read turns it into twice as many bytes.
					writer.WriteInt32(array.Length);
					for (int i = 0; i < array.Length; i++) {
						writer.WriteInt16(array[i]);
					}
					break;
				case SampleType.Int32:
					writer.WriteInt32(encoding);
					writer.WriteInt32(int32Samples.Length);
					for (int j = 0; j < int32Samples.Length; j++) {
						writer.WriteInt32(int32Samples[j]);
					}
					break;
				case SampleType.Single:
					writer.WriteInt32(encoding);
					writer.WriteInt32(singleSamples.Length);
					for (int k = 0; k < singleSamples.Length; k++) {
						writer.WriteSingle(singleSamples[k]);
					}
					break;
				case SampleType.Double:
					writer.WriteInt32(encoding);
					writer.WriteInt32(doubleSamples.Length);
					for (int l = 0; l < doubleSamples.Length; l++) {
						writer.WriteDouble(doubleSamples[l]);
					}
					break;
			}
			patcher.EndBlock();
		}
		/// <summary>
		/// Returns 0 on success and -1 on a rejected block. The element type comes from this
		/// instance's current format, not from the stream, so it must match the writer's.
		/// </summary>
		public int Read(IBinaryReader reader) {
			long startPos = reader.GetPosition();
			int boxLen = reader.ReadInt32();
			// A non-positive length returns at once without seeking past the block.
			if (boxLen <= 0) {
				return -1;
			}
			short version = reader.ReadInt16();
			// Any version other than 0 skips the whole block and fails.
			if (version < 0 || version > 0) {
				reader.SetPosition(startPos + boxLen);
				return -1;
			}
			
			short reserved16 = reader.ReadInt16();
			// A negative reserved word skips the payload; the method still seeks to the block end
			// and returns 0.
			if (reserved16 >= 0) {
				int encoding = reader.ReadInt32();
				int count = reader.ReadInt32();
				long blockEnd = startPos + boxLen;
				switch (sampleFormat.Type) {
					case SampleType.Int16:
						// An encoding other than 0 or 1 leaves the Int16 samples as they were.
						switch (encoding) {
							case 0:
								if (!FitsInBlock(reader, blockEnd, count, 2)) {
									reader.SetPosition(blockEnd);
									return -1;
								}
								int16Samples = new short[count];
								for (int i = 0; i < count; i++) {
									int16Samples[i] = reader.ReadInt16();
								}
								break;
							case 1: {
									int packedLength = reader.ReadInt32();
									if (count < 0 || !FitsInBlock(reader, blockEnd, packedLength, 2) || count > 2 * packedLength) {
										reader.SetPosition(blockEnd);
										return -1;
									}
									// The packed word count is read as bytes, two per word, and
									// decoded to exactly count samples of at least a byte each.
									byte[] packed = reader.ReadBytes(2 * packedLength);
									ByteCodec.Decompress(packed, count, true, 8, out int16Samples);
									break;
								}
						}
						break;
					case SampleType.Int32:
						if (!FitsInBlock(reader, blockEnd, count, 4)) {
							reader.SetPosition(blockEnd);
							return -1;
						}
						int32Samples = new int[count];
						for (int j = 0; j < count; j++) {
							int32Samples[j] = reader.ReadInt32();
						}
						break;
					case SampleType.Single:
						if (!FitsInBlock(reader, blockEnd, count, 4)) {
							reader.SetPosition(blockEnd);
							return -1;
						}
						singleSamples = new float[count];
						for (int k = 0; k < count; k++) {
							singleSamples[k] = reader.ReadSingle();
						}
						break;
					case SampleType.Double:
						if (!FitsInBlock(reader, blockEnd, count, 8)) {
							reader.SetPosition(blockEnd);
							return -1;
						}
						doubleSamples = new double[count];
						for (int l = 0; l < count; l++) {
							doubleSamples[l] = reader.ReadDouble();
						}
						break;
				}
			}
			
			this.extremaDirty = true;
			// Seeking to the block end skips any unread trailing bytes, so the next block starts
			// at the right position.
			reader.SetPosition(startPos + boxLen);
			return 0;
		}
		private static bool FitsInBlock(IBinaryReader reader, long blockEnd, int count, int elementSize) {
			// The long cast keeps the product from overflowing int. For example, 300,000,000
			// doubles need 2,400,000,000 bytes, more than int.MaxValue.
			return count >= 0 && (long)count * elementSize <= blockEnd - reader.GetPosition();
		}
		object IObjectProvider.GetObject() {
			// Callers get a separate copy rather than this instance.
			return Clone();
		}
		public class SampleFormat {
			public SampleFormat() {
				Initialize(SampleType.Double, 1.0, double.MinValue, double.MaxValue, false);
			}
			
			public SampleFormat(SampleType type) {
				Initialize(type, 1.0, double.MinValue, double.MaxValue, false);
			}
			
			public SampleFormat(SampleType type, double scale) {
				Initialize(type, scale, double.MinValue, double.MaxValue, false);
			}
			
			public SampleFormat(SampleType type, double scale, double minimum, double maximum) {
				Initialize(type, scale, minimum, maximum, false);
			}
			
			public SampleFormat(SampleType type, double scale, double limit, bool periodic) {
				// Builds the symmetric range [-limit, limit]; the periodic wrap formulas above
				// rely on that symmetry.
				Initialize(type, scale, -limit, limit, periodic);
			}
			
			private void Initialize(SampleType type, double scale, double minimum, double maximum, bool periodic) {
				this.sampleType = type;
				this.scale = scale;
				this.maximum = maximum;
				this.minimum = minimum;
				this.periodic = periodic;
			}
			public void CopyTo(SampleFormat target) {
				// Copies through the setters, so every field of the target is overwritten.
				target.Type = sampleType;
				target.Scale = scale;
				target.Minimum = minimum;
				target.Maximum = maximum;
				target.Periodic = periodic;
			}
			
			/// <summary>
			/// 创建当前实例的深层副本。
			/// </summary>
			/// <returns>一个副本。</returns>
			public SampleFormat Clone() {
				SampleFormat result = new SampleFormat();
				this.CopyTo(result);
				return result;
			}
			
			public SampleType Type {
				get {
					return this.sampleType;
				}
				set {
					this.sampleType = value;
				}
			}
			
			public double Scale {
				get {
					return this.scale;
				}
				set {
					this.scale = value;
				}
			}
			
			public double Minimum {
				get {
					return this.minimum;
				}
				set {
					this.minimum = value;
				}
			}
			
			public double Maximum {
				get {
					return this.maximum;
				}
				set {
					this.maximum = value;
				}
			}
			
			public bool Periodic {
				get {
					return this.periodic;
				}
				set {
					this.periodic = value;
				}
			}
		
			private SampleType sampleType;
			
			private double scale;
			
			private double minimum;
			
			private double maximum;
			
			private bool periodic;
		}
		private SampleFormat sampleFormat;
		
		/// <summary>
		/// Only the array matching sampleFormat.Type is non-null; this holds for each of the four
		/// sample arrays.
		/// </summary>
		private short[] int16Samples;
		
		private int[] int32Samples;
		
		private float[] singleSamples;
		
		private double[] doubleSamples;
		
		/// <summary>
		/// Two entries per type: index 0 holds the raw minimum and index 1 the raw maximum.
		/// </summary>
		private short[] int16Extrema;
		
		private int[] int32Extrema;
		
		private float[] singleExtrema;
		
		private double[] doubleExtrema;
		
		/// <summary>
		/// Starts true so the first extrema query always scans.
		/// </summary>
		private bool extremaDirty = true;
		
		public enum SampleType {
			Int16,
			Int32,
			Single,
			Double
		}
	}
}
