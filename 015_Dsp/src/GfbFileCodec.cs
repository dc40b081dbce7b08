/*
 * Converts a mixer channel and its filter list to and from a line-based text format of
 * comma-separated keys and values, and can check whether a file already holds exactly the text a
 * channel would produce. Writing runs top down: WriteFilterBank writes the header and channel
 * settings, and WriteFilters writes the filter count. WriteFilter then writes each filter's common
 * fields and hands off to WriteDesign, WriteResponse or WriteSignal by filter kind. Reading
 * follows the same order through ParseFilterBank, ReadFilters, ReadFilter and the kind-specific
 * readers, so each key must sit where its writer put it. Every step returns Strict on success and
 * Lenient on failure, and each caller stops at the first Lenient.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.IO;

namespace s3
{
	public class GfbFileCodec
	{
		/// <summary>
		/// One nesting level of leading whitespace, repeated by Indent for each level.
		/// </summary>
		const string Indentation = "    ";

		/// <summary>
		/// Each member's Label attribute is the exact text written to and expected from the file,
		/// so changing a label stops files saved with the old text from loading.
		/// </summary>
		private enum FieldLabel
		{
			[Label("GFB")]
			GfbKey,
			[Label("Format")]
			FormatKey,
			[Label("FormatVersion")]
			FormatVersionKey,
			[Label("Filter")]
			FilterKey,
			[Label("Gain")]
			GainKey,
			[Label("Delay")]
			DelayKey,
			[Label("Kind of Filter")]
			FilterKindKey,
			[Label("IIR Filter")]
			IirFilterLabel,
			[Label("1/3rd Spectrum")]
			ThirdOctaveSpectrumLabel,
			[Label("FIR Filter")]
			FirFilterLabel,
			[Label("Log Spectrum")]
			LogSpectrumLabel,
			[Label("Filters")]
			FiltersKey,
			[Label("Shape")]
			ShapeKey,
			[Label("Type")]
			TypeKey,
			[Label("Order")]
			OrderKey,
			[Label("Frequency")]
			FrequencyKey,
			[Label("Alignment")]
			AlignmentKey,
			[Label("Q Factor")]
			QFactorKey,
			[Label("Parametric Gain")]
			ParametricGainKey,
			[Label("Bypass")]
			BypassKey,
			[Label("Mute Input")]
			MuteInputKey,
			[Label("Invert Polarity")]
			InvertPolarityKey,
			[Label("Samples")]
			SamplesKey,
			[Label("Sample")]
			SampleKey,
			[Label("Frequency Samples")]
			FrequencySamplesKey,
			[Label("Time Samples")]
			TimeSamplesKey,
			[Label("Sample Rate")]
			SampleRateKey
		}

		/// <summary>
		/// Private, so the class is used only through its static members.
		/// </summary>
		private GfbFileCodec()
		{
		}
		/// <summary>
		/// Writable copies of the invariant culture, so numbers always use '.' as the decimal
		/// separator and files read back the same whatever the machine's culture.
		/// </summary>
		static NumberFormatInfo DoubleFormat = (NumberFormatInfo)NumberFormatInfo.InvariantInfo.Clone();
		static NumberFormatInfo IntFormat = (NumberFormatInfo)NumberFormatInfo.InvariantInfo.Clone();
		/// <summary>
		/// Filled lazily by KeyText: the first request for a label calls LabelAttribute.GetLabel,
		/// and later requests reuse the stored string.
		/// </summary>
		private static Dictionary<FieldLabel, string> LabelCache = new Dictionary<FieldLabel, string>();
		static string Format(double value) // automatic format
		{
			return value.ToString(DoubleFormat);
		}
		static string FormatPrecise(double value) // high precision format
		{
			// Keeps two to nine decimals, so 1.5 gives "1.50" and 0.1234567891 gives
			// "0.123456789".
			return value.ToString("0.00#######", DoubleFormat);
		}
		static string Format(int value) // automatic format
		{
			return value.ToString(IntFormat);
		}
		/// <summary>
		/// Joins level copies of Indentation, so level 2 gives eight spaces and a zero or negative
		/// level gives an empty string.
		/// </summary>
		static string Indent(int level)
		{
			string returnValue = "";
			for (int i = 0; i < level; i++)
			{
				returnValue += Indentation;
			}
			return returnValue;
		}
		/// <summary>
		/// A single-argument call picks this overload over the one with the optional parameter, so
		/// writers calling KeyText(label) get the quoted form. Readers pass false explicitly to get
		/// the bare label for ExpectKey.
		/// </summary>
		private static string KeyText(FieldLabel label)
		{
			return KeyText(label, true);
		}
		/// <summary>
		/// Looks the label text up through LabelCache and wraps it with TextHelper.Quote only when
		/// quoted is true.
		/// </summary>
		private static string KeyText(FieldLabel label, bool quoted = false)
		{
			if (!LabelCache.ContainsKey(label))
				LabelCache.Add(label, LabelAttribute.GetLabel(label));
			if (quoted)
				return TextHelper.Quote(LabelCache[label]);
			return LabelCache[label];
		}

		/// <summary>
		/// Writes an FIR filter's sampled state: the frequency sample count, the derived time
		/// sample count and the sample rate. It then writes one indented Sample line per value,
		/// holding a scaled position, the magnitude and the phase. ReadSignal reads these back in
		/// the same order and skips each Sample line's position column.
		/// </summary>
		private static ParseMode WriteSignal(SignalData signal, int indent, StreamWriter writer)

		{
			string str = "";
			double[] vals; double[] phds;
			signal.Extract(out vals, out phds);
			int samples = vals.Length;
			// Rebuilds the full time length from the stored half: 5 samples give 8 when centered
			// and 9 otherwise, and ReadSignal uses the parity of this number to rebuild the
			// signal.
			int symLen = signal.IsCentered ? (samples - 1) * 2 : samples * 2 - 1;
			double sr = signal.SampleRateHz;
			str = KeyText(FieldLabel.FrequencySamplesKey) + ", " + Format(samples); //We need to print it with Format (not FormatPrecise), so that it can be read back
			writer.WriteLine(Indent(indent) + str);
			str = KeyText(FieldLabel.TimeSamplesKey) + ", " + Format(symLen);
			writer.WriteLine(Indent(indent) + str);
			str = KeyText(FieldLabel.SampleRateKey) + ", " + FormatPrecise(sr);
			writer.WriteLine(Indent(indent) + str);
			for (int i = 0; i < vals.Length; i++)
			{
				// The position step is the sample rate divided by the time length; with 48000 and
				// 8, sample 2 is written at 12000.
				double tsstep = sr / symLen;
				str = KeyText(FieldLabel.SampleKey) + ", " + GfbFileCodec.FormatPrecise(i * tsstep) + ", " + FormatPrecise(vals[i]) + ", " + FormatPrecise(phds[i]);
				writer.WriteLine(Indent(indent + 1) + str);
			}
			return ParseMode.Strict;
		}
		/// <summary>
		/// Writes a spectrum filter's curve as a Samples line naming the log resolution and band
		/// count, then one Sample line per band with nominal frequency, magnitude and phase.
		/// ReadResponse checks the Log and FR tokens and the count, and takes magnitude and phase
		/// from the last two columns.
		/// </summary>
		private static ParseMode WriteResponse(ShortSignal response, int indent, StreamWriter writer)
		{
			string str = "";
			// The band count comes from the curve's own frequency scale, read through the
			// FrequencyResponse2 cast that the sample loop uses too.
			str = KeyText(FieldLabel.SamplesKey) + ", " + TextHelper.Quote("Log") + ", " + TextHelper.Quote("FR") + ", " + ((FrequencyResponse2)response).Frequencies.BandCount.ToString(IntFormat);
			writer.WriteLine(Indent(indent) + str);
			double maxf;
			double[] phds; double[] vals;
			SampledScale freqs;
			response.ExtractCartesian(out freqs, out vals, out phds, out maxf);
			for (int i = 0; i < freqs.BandCount; i++)
			{
				// Phase is held in radians and written in degrees by multiplying by 180/pi;
				// ReadResponse multiplies by pi/180 to undo it, so a phase of pi is written as
				// 180.
				str = KeyText(FieldLabel.SampleKey) + ", " + Format(((FrequencyResponse2)response).Frequencies.NominalFrequencyOfBand(i)) + ", " + FormatPrecise(vals[i]) + ", " + FormatPrecise(phds[i] * 57.29577951308232);  // We need units degrees here
				writer.WriteLine(Indent(indent + 1) + str);
			}
			return ParseMode.Strict;
		}

		/// <summary>
		/// Writes the seven IIR design fields in the fixed order ReadDesign expects: type, shape,
		/// order, frequency, alignment, Q and parametric gain. Enum values are written as their
		/// Label attribute text, which ReadDesign matches against the same labels. Always returns
		/// Strict.
		/// </summary>
		private static ParseMode WriteDesign(FilterDesign design, int indent, StreamWriter writer)
		{
			string str = "";
			str = KeyText(FieldLabel.TypeKey) + ", " + TextHelper.Quote(LabelAttribute.GetLabel<FilterType>(design.Type));
			writer.WriteLine(Indent(indent) + str);
			str = KeyText(FieldLabel.ShapeKey) + ", " + TextHelper.Quote(LabelAttribute.GetLabel<FilterShape>(design.Shape));
			writer.WriteLine(Indent(indent) + str);
			str = KeyText(FieldLabel.OrderKey) + ", " + Format(design.Order);
			writer.WriteLine(Indent(indent) + str);
			str = KeyText(FieldLabel.FrequencyKey) + ", " + FormatPrecise(design.Frequency);
			writer.WriteLine(Indent(indent) + str);
			str = KeyText(FieldLabel.AlignmentKey) + ", " + TextHelper.Quote(LabelAttribute.GetLabel<FilterAlignment>(design.Alignment));
			writer.WriteLine(Indent(indent) + str);
			str = KeyText(FieldLabel.QFactorKey) + ", " + FormatPrecise(design.Q);
			writer.WriteLine(Indent(indent) + str);
			str = KeyText(FieldLabel.ParametricGainKey) + ", " + FormatPrecise(design.Gain);
			writer.WriteLine(Indent(indent) + str);
			return ParseMode.Strict;
		}
		/// <summary>
		/// Writes one filter block: first the Filter line with caption and name, then the kind
		/// label, bypass flag, gain and delay one level deeper, then the kind-specific section and
		/// a blank line. For any kind other than IIR, third-octave spectrum and FIR it returns
		/// Lenient, and by then the Filter line has already been written.
		/// </summary>
		private static ParseMode WriteFilter(FilterBase filter, int indent, StreamWriter writer)
		{
			string str = "";
			str = KeyText(FieldLabel.FilterKey) + ", " + TextHelper.Quote(filter.Caption) + ", " + TextHelper.Quote(filter.Name);
			writer.WriteLine(Indent(indent) + str);
			string kindLabel = "";

			switch ((filter).Kind)

			{
			case FilterKind.IirFilter:

				kindLabel = KeyText(FieldLabel.IirFilterLabel);
				break;
			case FilterKind.ThirdOctaveSpectrum:

				kindLabel = KeyText(FieldLabel.ThirdOctaveSpectrumLabel);
				// A spectrum curve that is not on the metric log scale is labeled Log Spectrum
				// instead. GetFormatVersion raises the version to 1.02 under the same test, and
				// ReadFilter accepts the Log Spectrum label only in 1.02 files.
				if (!((FrequencyResponse2)((ResponseGenerator)filter).Curve).Frequencies.MatchesScale(LogScaleFactory.Create(LogScaleFactory.LogResolution.Metric)))
				{
					kindLabel = KeyText(FieldLabel.LogSpectrumLabel);
				}
				break;
			case FilterKind.FirFilter:

				kindLabel = KeyText(FieldLabel.FirFilterLabel);
				break;
			default:

				return ParseMode.Lenient;
			}
			str = KeyText(FieldLabel.FilterKindKey) + ", " + kindLabel;
			writer.WriteLine(Indent(indent + 1) + str);
			// Written as quoted "Yes" or "No". Readers compare case-insensitively against "yes",
			// so any other value reads back as not bypassed.
			str = KeyText(FieldLabel.BypassKey) + ", " + TextHelper.Quote((filter).IsBypassed ? "Yes" : "No");
			writer.WriteLine(Indent(indent + 1) + str);
			str = KeyText(FieldLabel.GainKey) + ", " + FormatPrecise(filter.Gain);
			writer.WriteLine(Indent(indent + 1) + str);
			// Delay is held in seconds and written in milliseconds, so 0.0025 is written as 2.50;
			// ReadFilter divides by 1000.
			str = KeyText(FieldLabel.DelayKey) + ", " + FormatPrecise((filter).Delay * 1000);
			writer.WriteLine(Indent(indent + 1) + str);
			// Only the three kinds the first switch accepted reach this switch, which is why it
			// has no default branch.
			switch ((filter).Kind)

			{
			case FilterKind.IirFilter:

				if (WriteDesign(((SpectrumFilter)(filter)).Buffer, indent + 1, writer) == ParseMode.Lenient)
				{
					return ParseMode.Lenient;
				}
				break;
			case FilterKind.ThirdOctaveSpectrum:

				if (WriteResponse(((ResponseGenerator)(filter)).Curve, indent + 1, writer) == ParseMode.Lenient)
				{
					return ParseMode.Lenient;
				}
				break;
			case FilterKind.FirFilter:

				if (WriteSignal(((CompositeFilter)(filter)).State, indent + 1, writer) == ParseMode.Lenient)
				{
					return ParseMode.Lenient;
				}
				break;
			}
			writer.WriteLine();
			return ParseMode.Strict;

		}

		/// <summary>
		/// Writes the filter count, then each filter one level deeper; the first Lenient filter
		/// stops the loop, and the filters after it are not written. ReadFilters rejects counts
		/// above 40, so a longer list can be written but not loaded.
		/// </summary>
		private static ParseMode WriteFilters(ItemCollection filters, int indent, StreamWriter writer)
		{
			string str = "";
			str = KeyText(FieldLabel.FiltersKey) + ", " + filters.Count.ToString(IntFormat);
			writer.WriteLine(Indent(indent) + str);
			for (int i = 0; i < filters.Count; i++)
			{
				if (WriteFilter(filters[i], indent + 1, writer) == ParseMode.Lenient)
				{
					return ParseMode.Lenient;
				}
			}
			writer.WriteLine();
			return ParseMode.Strict;
		}
		/// <summary>
		/// Writes a whole channel starting at the given indent level: the header with format name
		/// and version, a blank line, the channel settings, a blank line, then the filter list.
		/// Returns Lenient when any filter cannot be written, leaving whatever was already written
		/// in the writer.
		/// </summary>
		public static ParseMode WriteFilterBank(MixerChannel channel, int indent, StreamWriter writer)
		{
			string str = "";
			str = KeyText(FieldLabel.GfbKey);
			writer.WriteLine(Indent(indent) + str);
			str = KeyText(FieldLabel.FormatKey) + ", " + TextHelper.Quote("General Lspk");
			writer.WriteLine(Indent(indent) + str);
			string formatVersion = GetFormatVersion(channel);
			str = KeyText(FieldLabel.FormatVersionKey) + ", " + TextHelper.Quote(formatVersion);
			writer.WriteLine(Indent(indent) + str);
			writer.WriteLine();

			// The Bypass value comes from IsEnabled, and ParseFilterBank sets IsEnabled from the
			// same key, so the value reads back unchanged.
			str = KeyText(FieldLabel.BypassKey) + ", " + TextHelper.Quote(channel.IsEnabled ? "Yes" : "No");
			writer.WriteLine(Indent(indent) + str);

			// Mute Input is written only when IsLooping is set, so its written value is always
			// "Yes". ParseFilterBank treats the line as optional and otherwise leaves IsLooping at
			// its default.
			if (channel.IsLooping)
			{
				str = KeyText(FieldLabel.MuteInputKey) + ", " + TextHelper.Quote(channel.IsLooping ? "Yes" : "No");
				writer.WriteLine(Indent(indent) + str);
			}
			str = KeyText(FieldLabel.GainKey) + ", " + FormatPrecise(channel.Gain);
			writer.WriteLine(Indent(indent) + str);
			// Balance is written under the Delay key multiplied by 1000, and ParseFilterBank
			// divides by 1000 back into Balance, the same convention as the per-filter delay.
			str = KeyText(FieldLabel.DelayKey) + ", " + FormatPrecise(channel.Balance * 1000);
			writer.WriteLine(Indent(indent) + str);
			// UseFinish maps to the Invert Polarity key both when writing and when reading.
			str = KeyText(FieldLabel.InvertPolarityKey) + ", " + TextHelper.Quote(channel.UseFinish ? "Yes" : "No");

			writer.WriteLine(Indent(indent) + str);
			writer.WriteLine();
			if (WriteFilters(channel.Filters, indent, writer) == ParseMode.Lenient)
			{
				return ParseMode.Lenient;
			}
			return ParseMode.Strict;
		}

		/// <summary>
		/// Picks the version string the content needs: "1.0" by default and "1.01" when the
		/// optional Mute Input line is written. A spectrum filter on a non-metric log scale gives
		/// "1.02", which overrides "1.01", so a looping channel with one such filter gets "1.02".
		/// ParseFilterBank accepts exactly these three strings.
		/// </summary>
		private static string GetFormatVersion(MixerChannel channel)
		{
			string returnValue = "1.0";
			if (channel.IsLooping)
			{
				returnValue = "1.01";
			}

			for (int i = 0; i < channel.Filters.Count; i++)
			{
				if (channel.Filters[i].Kind == FilterKind.ThirdOctaveSpectrum && !((FrequencyResponse2)((ResponseGenerator)(channel.Filters[i])).Curve).Frequencies.MatchesScale(LogScaleFactory.Create(LogScaleFactory.LogResolution.Metric)))
				{
					returnValue = "1.02";
				}
			}

			return returnValue;
		}

		/// <summary>
		/// Compares the serialized channel with the contents of the file at the given path
		/// </summary>
		/// <param name="channel"></param>
		/// <param name="path"></param>
		/// <returns>False if it is different, true otherwise</returns>
		public static bool MatchesFileBytes(MixerChannel channel, string path)
		{
			// Uses the same write path as SaveFilterBank and StreamWriter's default UTF-8 encoding
			// without byte order mark, so a file saved from an identical channel matches byte for
			// byte.
			MemoryStream M = new MemoryStream();
			StreamWriter str = new StreamWriter(M);
			if (WriteFilterBank(channel, 0, str) == ParseMode.Lenient)
			{
				return false;
			}
			// Flush is needed before reading Length, because StreamWriter buffers text and M would
			// otherwise be short or empty.
			str.Flush();
			// An empty serialization counts as different, as do a failed read, null content and a
			// length mismatch.
			if (M.Length == 0)
				return false;
			byte[] B;
			if (!FileBytes.TryRead(path, out B))  // file could not be read
				return false;
			if (B == null)
				return false;
			if (B.Length != M.Length)
				return false;
			// Rewinds the memory stream, then compares byte by byte and returns false at the first
			// difference.
			M.Position = 0;
			for (int ii = 0; ii < B.Length; ii++)
			{
				if (B[ii] != M.ReadByte())
					return false;
			}
			return true;
		}

		/// <summary>
		/// Creates or overwrites the file at path. On a Lenient result the file keeps only what was
		/// written before the failing filter.
		/// </summary>
		public static ParseMode SaveFilterBank(string path, MixerChannel channel)
		{
			using (StreamWriter str = new StreamWriter(path))
			{
				if (WriteFilterBank(channel, 0, str) == ParseMode.Lenient)
				{
					str.Close();
					return ParseMode.Lenient;
				}
				str.Close();
				return ParseMode.Strict;
			}
		}

		/// <summary>
		/// Reads the block written by WriteResponse into a new ResponseGenerator. With strictScale
		/// true the band count must equal the metric log scale's count; otherwise the 24th-octave
		/// count is accepted too. The count then chooses which scale the samples are assigned to.
		/// On any failure generator stays null and message gives the cause.
		/// </summary>
		private static ParseMode ReadResponse(KeyReader reader, bool strictScale, out string message, ref string log, out ResponseGenerator generator)
		{
			string str = "";

			generator = null;
			if (!reader.ExpectKey(KeyText(FieldLabel.SamplesKey, false), 4, out message))
			{

				message = str + " - " + message;
				return ParseMode.Lenient;
			}
			if (reader.Tokens.GetText(2) != "Log")
			{

				message = str + " - resolution must be <Log>";
				return ParseMode.Lenient;
			}
			if (reader.Tokens.GetText(3) != "FR")
			{

				message = str + " - resolution must be <FR>";
				return ParseMode.Lenient;
			}
			int samples = 0;
			bool retval = reader.Tokens.TryGetInt(4, out samples);
			// The count must parse and lie from 0 to 32676 inclusive before the scale checks run.
			if (samples < 0 || samples > 32676 || !retval)
			{

				message = str + " - The number of samples should be between 0 and 32676.";
				return ParseMode.Lenient;
			}
			var logFreqs = LogScaleFactory.Create(LogScaleFactory.LogResolution.Metric);
			var logFreqs2 = LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave);
			if (strictScale)
			{
				if (samples != logFreqs.BandCount)
				{
					message = str + " - number of samples must be <" + logFreqs.BandCount + ">";
					return ParseMode.Lenient;
				}
			}
			else if (samples != logFreqs.BandCount && samples != logFreqs2.BandCount)
			{
				message = str + " - number of samples must be <" + logFreqs.BandCount + "> or <" + logFreqs2.BandCount + ">";

				return ParseMode.Lenient;
			}

			// A count that matches neither scale has already returned above, so only the two known
			// scales reach this choice.
			var freqs = samples == logFreqs.BandCount ? logFreqs : logFreqs2;
			double[] fg = new double[samples];
			double[] phases = new double[samples];
			for (int i = 0; i < samples; i++)
			{
				// The log gains one carriage-return-terminated line per sample, so a large
				// response makes it long.
				log = log + "Reading Sample " + Convert.ToString(i + 1) + '\r';
				if (!reader.ExpectKey(KeyText(FieldLabel.SampleKey, false), 4, out message))
				{
					message = str + " - " + message;
					return ParseMode.Lenient;
				}
				// The band frequency column is skipped, because the chosen scale supplies the
				// frequencies.
				fg[i] = reader.Tokens.GetDouble(3);
				// Degrees in the file become radians again, so 180 becomes pi.
				phases[i] = reader.Tokens.GetDouble(4) * (Math.PI / 180);
			}
			generator = new ResponseGenerator(); generator.Curve.AssignCartesian(freqs, fg, phases, 0);
			return ParseMode.Strict;
		}
		/// <summary>
		/// Reads the seven design lines in WriteDesign's order into a new FilterDesign, applying
		/// each choice before the next line is read. Type, shape, order and alignment must each be
		/// among the values the design lists at that point, matched by label text or by number.
		/// Frequency, Q and gain are clamped instead of rejected. A missing key or an unmatched
		/// value returns Lenient with a message.
		/// </summary>
		private static ParseMode ReadDesign(KeyReader reader, out string message, out FilterDesign design)
		{
			bool foundItem = false;
			string str = "";
			design = new FilterDesign();
			if (!reader.ExpectKey(KeyText(FieldLabel.TypeKey, false), 2, out message))
			{
				return ParseMode.Lenient;
			}
			str = reader.Tokens.GetText(2);
			foundItem = false;
			{
				var approximations = design.GetApproximations();
				// Compares the file text with each allowed type's label; the first match is
				// applied and ends the search.
				foreach (var i in approximations)
				{
					if (LabelAttribute.GetLabel<FilterType>(i) == str)
					{
						design.SetApproximation(i);
						foundItem = true;
						break;
					}
				}
			}
			if (!foundItem)
			{
				message = "Filter type unknown or not allowed: <" + str + ">";
				return ParseMode.Lenient;
			}
			if (!reader.ExpectKey(KeyText(FieldLabel.ShapeKey, false), 2, out message))
			{
				return ParseMode.Lenient;
			}
			str = reader.Tokens.GetText(2);
			foundItem = false;
			{
				var responses = design.GetResponses();
				foreach (var i in responses)
				{
					if (LabelAttribute.GetLabel<FilterShape>(i) == str)
					{
						design.SetResponse(i);
						foundItem = true;
						break;
					}
				}
			}
			if (!foundItem)
			{
				message = "Filter shape unknown: <" + str + ">";
				return ParseMode.Lenient;
			}
			if (!reader.ExpectKey(KeyText(FieldLabel.OrderKey, false), 2, out message))
			{
				return ParseMode.Lenient;
			}
			int order = 0;
			// The order must both parse as an integer and be in the design's allowed list; the two
			// conditions are tested together below.
			bool retval = reader.Tokens.TryGetInt(2, out order);
			foundItem = false;
			{
				var orders = design.GetOrders();
				foreach (var i in orders)
				{
					if (i == order)
					{
						design.SetOrder(order);
						foundItem = true;
						break;
					}
				}
			}
			if (!foundItem || !retval)
			{
				message = "Filter order unknown or not allowed: <" + order + ">";
				return ParseMode.Lenient;
			}
			if (!reader.ExpectKey(KeyText(FieldLabel.FrequencyKey, false), 2, out message))
			{
				return ParseMode.Lenient;
			}
			// Passed through MathUtil.ClampDouble with limits 0.000001 and 1000000 instead of
			// being rejected.
			design.Frequency = MathUtil.ClampDouble(reader.Tokens.GetDouble(2), 0.000001, 1000000);
			if (!reader.ExpectKey(KeyText(FieldLabel.AlignmentKey, false), 2, out message))
			{
				return ParseMode.Lenient;
			}
			str = reader.Tokens.GetText(2);
			foundItem = false;
			{
				var shapes = design.GetShapes();
				foreach (var i in shapes)
				{
					if (LabelAttribute.GetLabel<FilterAlignment>(i) == str)
					{
						design.SetShape(i);
						foundItem = true;
						break;
					}
				}
			}
			if (!foundItem)
			{
				message = "Filter alignment unknown or not allowed: <" + str + ">";
				return ParseMode.Lenient;
			}
			if (!reader.ExpectKey(KeyText(FieldLabel.QFactorKey, false), 2, out message))
			{
				return ParseMode.Lenient;
			}
			design.Q = MathUtil.ClampDouble(reader.Tokens.GetDouble(2), 0.000001, 1000000);
			if (!reader.ExpectKey(KeyText(FieldLabel.ParametricGainKey, false), 2, out message))
			{
				return ParseMode.Lenient;
			}
			// Gain uses the same clamp with limits -200 and 200.
			design.Gain = MathUtil.ClampDouble(reader.Tokens.GetDouble(2), -200, 200);
			return ParseMode.Strict;
		}
		/// <summary>
		/// Wraps ReadDesign: on success the design becomes the new SpectrumFilter's Buffer, which
		/// WriteFilter writes back out. On failure the filter object is still created without the
		/// read design, and message gains a leading separator.
		/// </summary>
		private static ParseMode ReadSpectrumFilter(KeyReader reader, out string message, ref string log, out SpectrumFilter filter)
		{
			filter = new SpectrumFilter();
			ParseMode returnValue = ParseMode.Lenient;
			FilterDesign tmp = null;
			if (ReadDesign(reader, out message, out tmp) == ParseMode.Lenient)
			{
				message = " - " + message;
				return returnValue;
			}

			(filter).Buffer = tmp;
			return ParseMode.Strict;
		}
		/// <summary>
		/// Reads the block written by WriteSignal: the frequency sample count, time sample count
		/// and sample rate, each required in that order, then one Sample line per frequency sample.
		/// Both counts must parse and lie from 1 to 1000000. The parity of the time count tells the
		/// new SignalData whether the full length was even, and values and phases come from the
		/// last two columns.
		/// </summary>
		private static ParseMode ReadSignal(KeyReader reader, out string message, ref string log, out SignalData signal)
		{
			int timeSamples = 0;
			int samples; int i = 0;
			signal = null;

			log = log + "Reading linear response" + '\r';
			if (!reader.ExpectKey(KeyText(FieldLabel.FrequencySamplesKey, false), 2, out message))
			{

				message = " - " + message;
				return ParseMode.Lenient;
			}
			bool retval = reader.Tokens.TryGetInt(2, out samples);
			if (samples < 1 || !retval)
			{

				message = " - The number of samples should be greater than 0.";
				return ParseMode.Lenient;
			}
			if (samples > 1000000)
			{

				message = " - The number of samples is too big, it should be less than a million.";
				return ParseMode.Lenient;
			}
			if (!reader.ExpectKey(KeyText(FieldLabel.TimeSamplesKey, false), 2, out message))
			{

				message = " - " + message;
				return ParseMode.Lenient;
			}
			retval = reader.Tokens.TryGetInt(2, out timeSamples);
			if (timeSamples < 1 || !retval)
			{

				message = " - The number of samples should be greater than 0.";
				return ParseMode.Lenient;
			}
			if (timeSamples > 1000000)
			{

				message = " - The number of samples is too big, it should be less than a million.";
				return ParseMode.Lenient;
			}
			// With counts from WriteSignal, 8 time samples from a centered 5-sample signal give
			// true and 9 give false.
			bool evenS = (timeSamples % 2 == 0);
			if (!reader.ExpectKey(KeyText(FieldLabel.SampleRateKey, false), 2, out message))
			{

				message = " - " + message;
				return ParseMode.Lenient;
			}
			double sr = reader.Tokens.GetDouble(2);
			double[] valL = new double[samples]; double[] phsL = new double[samples];
			for (i = 0; i < samples; i++)
			{
				if (!reader.ExpectKey(KeyText(FieldLabel.SampleKey, false), 4, out message))
				{
					// This log line is added only when a Sample line fails, so the log names the
					// failing sample and not every sample.
					log = log + "Reading Sample " + Convert.ToString(i + 1) + '\r';
					message = " - " + message;
					return ParseMode.Lenient;
				}
				valL[i] = reader.Tokens.GetDouble(3);
				// Phases are kept as read, with no unit conversion, matching WriteSignal, which
				// writes them unchanged.
				phsL[i] = reader.Tokens.GetDouble(4);
			}
			signal = new SignalData(SignalData.SignalDomain.Time, true, valL, phsL, evenS, sr);
			return ParseMode.Strict;
		}
		/// <summary>
		/// Wraps ReadSignal: the signal read becomes the new CompositeFilter's State. On failure
		/// the filter object is still returned without that state, and message gains a leading
		/// separator.
		/// </summary>
		private static ParseMode ReadCompositeFilter(KeyReader reader, out string message, ref string log, out CompositeFilter filter)
		{
			filter = new CompositeFilter();
			ParseMode returnValue = ParseMode.Lenient;
			SignalData tmp = null;
			if (ReadSignal(reader, out message, ref log, out tmp) == ParseMode.Lenient)
			{
				message = " - " + message;
				return returnValue;
			}

			(filter).State = tmp;
			return ParseMode.Strict;
		}
		/// <summary>
		/// Reads one filter block: the Filter line's two text values, the kind, bypass, gain and
		/// delay, then the kind-specific section. Caption, name, gain, delay and bypass are applied
		/// only after the kind-specific reader has built the object. On failure filter stays null
		/// and message says where reading stopped.
		/// </summary>
		private static ParseMode ReadFilter(KeyReader reader, bool allowLogSpectrum, out string message, ref string log, out FilterBase filter)

		{
			string str = "Reading Filter";
			filter = null;
			if (!reader.ExpectKey(KeyText(FieldLabel.FilterKey, false), 3, out message))
			{

				message = str + " - " + message;
				return ParseMode.Lenient;
			}
			string hz = reader.Tokens.GetText(2);
			string type = reader.Tokens.GetText(3);
			FilterKind filterType;
			bool interpolate = false;
			if (!reader.ExpectKey(KeyText(FieldLabel.FilterKindKey, false), 2, out message))
			{

				message = str + " - " + message;
				return ParseMode.Lenient;
			}
			string kindText = reader.Tokens.GetText(2);
			// Third-octave spectrum sets interpolate, which ReadResponse receives as strictScale
			// and so requires the metric band count. Log Spectrum maps to the same kind but allows
			// either scale, and it is recognized only when allowLogSpectrum is true; otherwise it
			// falls through to the unknown-kind error.
			if (kindText == KeyText(FieldLabel.IirFilterLabel, false))
			{

				filterType = FilterKind.IirFilter;
			}
			else if (kindText == KeyText(FieldLabel.ThirdOctaveSpectrumLabel, false))
			{

				interpolate = true;
				filterType = FilterKind.ThirdOctaveSpectrum;
			}
			else if (kindText == KeyText(FieldLabel.LogSpectrumLabel, false) & allowLogSpectrum)
			{

				filterType = FilterKind.ThirdOctaveSpectrum;
			}
			else if (kindText == KeyText(FieldLabel.FirFilterLabel, false))
			{

				filterType = FilterKind.FirFilter;
			}
			else
			{
				message = str + " - Unknown kind of filter: " + kindText;
				return ParseMode.Lenient;
			}
			if (!reader.ExpectKey(KeyText(FieldLabel.BypassKey, false), 2, out message))
			{

				message = str + " - " + message;
				return ParseMode.Lenient;
			}
			// Only "yes" in any letter case sets bypass; any other text clears it.
			bool bypass = reader.Tokens.GetText(2).ToLower() == "yes";
			if (!reader.ExpectKey(KeyText(FieldLabel.GainKey, false), 2, out message))
			{

				message = str + " - " + message;
				return ParseMode.Lenient;
			}
			double gn = reader.Tokens.GetDouble(2);
			if (!reader.ExpectKey(KeyText(FieldLabel.DelayKey, false), 2, out message))
			{

				message = str + " - " + message;
				return ParseMode.Lenient;
			}
			// Milliseconds in the file become seconds, undoing WriteFilter's factor of 1000.
			double td = reader.Tokens.GetDouble(2) / 1000;
			// Every kind that passed the check above has a case here, so filter is set before the
			// property assignments below.
			switch (filterType)
			{
			case FilterKind.IirFilter:

				SpectrumFilter tmp = null;
				if (ReadSpectrumFilter(reader, out message, ref log, out tmp) == ParseMode.Lenient)
				{

					message = str + " - " + message;
					return ParseMode.Lenient;
				}

				filter = tmp;
				break;
			case FilterKind.ThirdOctaveSpectrum:

				ResponseGenerator tmp2 = null;
				if (ReadResponse(reader, interpolate, out message, ref log, out tmp2) == ParseMode.Lenient)
				{

					message = str + " - " + message;
					return ParseMode.Lenient;
				}

				filter = tmp2;
				break;
			case FilterKind.FirFilter:

				CompositeFilter tmp3 = null;
				if (ReadCompositeFilter(reader, out message, ref log, out tmp3) == ParseMode.Lenient)
				{

					message = str + " - " + message;
					return ParseMode.Lenient;
				}

				filter = tmp3;
				break;
			}
			filter.Caption = hz;
			filter.Name = type;
			filter.Gain = gn;
			filter.Delay = td;
			filter.IsBypassed = bypass;

			return ParseMode.Strict;
		}

		/// <summary>
		/// Reads the filter count, which must parse and lie from 0 to 40, then that many filter
		/// blocks in order. The first failing filter stops reading, and its message is prefixed
		/// with its one-based position, such as "Filter 3". allowLogSpectrum is passed through to
		/// every ReadFilter.
		/// </summary>
		private static ParseMode ReadFilters(KeyReader reader, bool allowLogSpectrum, out string message, ref string log, out ItemCollection filters)
		{
			filters = new ItemCollection();
			string str = "Reading Filters";
			if (!reader.ExpectKey(KeyText(FieldLabel.FiltersKey, false), 2, out message))
			{

				message = str + " - " + message;
				return ParseMode.Lenient;
			}
			int numFilters = 0;
			bool retval = reader.Tokens.TryGetInt(2, out numFilters);
			if (numFilters < 0 || numFilters > 40 || !retval)
			{

				message = "The number of filters should be between 0 and 40.";
				return ParseMode.Lenient;
			}
			for (int i = 0; i < numFilters; i++)
			{
				log = log + "Reading Filter " + Convert.ToString(i + 1) + '\r';
				str = "Filter " + Convert.ToString(i + 1);

				FilterBase f = null;
				if (ReadFilter(reader, allowLogSpectrum, out message, ref log, out f) == ParseMode.Lenient)
				{
					message = str + " - " + message;

					return ParseMode.Lenient;
				}

				filters.Add(f);

			}
			return ParseMode.Strict;
		}

		/// <summary>
		/// Opens the file, parses it through the StreamReader overload and closes it; the result
		/// and both outputs come from ParseFilterBank.
		/// </summary>
		public static ParseMode LoadFilterBank(string path, out MixerChannel channel, out ConfigEntry entry)
		{
			using (StreamReader streamReader = new StreamReader(path))
			{
				ParseMode returnValue = ParseFilterBank(streamReader, out channel, out entry);
				streamReader.Close();
				return returnValue;
			}
		}

		/// <summary>
		/// Reads the header and channel settings in the order WriteFilterBank writes them, then the
		/// filter list. The format must be "General Lspk" and the version "1.0", "1.01" or "1.02",
		/// and only "1.02" allows Log Spectrum filters. On failure channel is null and the entry's
		/// text gives the reader's line number and the cause; on success that text is empty.
		/// </summary>
		public static ParseMode ParseFilterBank(KeyReader reader, out MixerChannel channel, out ConfigEntry entry)
		{
			string str = null;
			string message = null;
			string log = null;
			bool success = false;
			string filePath = "";
			channel = new MixerChannel();
			// This loop runs exactly once, so break can act as an early exit to the error report
			// with message holding the cause.
			for (int i1 = -1; i1 < 0; i1++)
			{

				log = "Reading GFB Header" + '\r';
				if (!reader.ExpectKey(KeyText(FieldLabel.GfbKey, false), 1, out message))
				{
					break;
				}
				if (!reader.ExpectKey(KeyText(FieldLabel.FormatKey, false), 2, out message))
				{
					break;
				}
				if (reader.Tokens.GetText(2) != "General Lspk")
				{
					message = "The file uses an unknown format. The format key expected is General Lspk.";
					break;
				}
				if (!reader.ExpectKey(KeyText(FieldLabel.FormatVersionKey, false), 2, out message))
				{
					break;
				}
				string formatVersion = reader.Tokens.GetText(2);
				if (formatVersion != "1.0" && formatVersion != "1.01" && formatVersion != "1.02")
				{
					message = "The file uses an unknown format version. Please make sure that the file is compatible and that the latest software version is installed.";
					break;
				}
				bool version102 = formatVersion == "1.02";

				string stage = "Reading Filter Bank";
				if (!reader.ExpectKey(KeyText(FieldLabel.BypassKey, false), 2, out message))
				{
					message = stage + " - " + message;
					break;
				}
				channel.IsEnabled = reader.Tokens.GetText(2).ToLower() == "yes";
				string[] keys = new string[]
				{
					KeyText(FieldLabel.MuteInputKey, false),
					KeyText(FieldLabel.GainKey, false)
				};
				int[] numParams = new int[]
				{
					2,
					2
				};
				// Mute Input is optional: ExpectKeys returns the index of whichever listed key
				// comes next, or -1. Index 0 means Mute Input was read and Gain must follow, while
				// index 1 means the current line is already Gain.
				int keyIndex = reader.ExpectKeys(keys, numParams, out message);
				if (keyIndex == -1)
				{
					message = stage + " - " + message;
					break;
				}
				if (keyIndex == 0)
				{
					channel.IsLooping = (reader.Tokens.GetText(2).ToLower() == "yes");
					if (!reader.ExpectKey(KeyText(FieldLabel.GainKey, false), 2, out message))
					{
						message = stage + " - " + message;
						break;
					}
				}
				// By this point the current tokens belong to the Gain line, whichever branch above
				// was taken.
				channel.Gain = reader.Tokens.GetDouble(2);
				if (!reader.ExpectKey(KeyText(FieldLabel.DelayKey, false), 2, out message))
				{
					message = stage + " - " + message;
					break;
				}
				// The delay in milliseconds is stored into Balance in seconds, mirroring
				// WriteFilterBank.
				channel.Balance = reader.Tokens.GetDouble(2) / 1000;
				if (!reader.ExpectKey(KeyText(FieldLabel.InvertPolarityKey, false), 2, out message))
				{
					message = stage + " - " + message;
					break;
				}
				channel.UseFinish = (reader.Tokens.GetText(2).ToLower() == "yes");
				log += "Reading Filter Set" + '\r';

				ItemCollection tmp = null;
				// version102 is passed down so that ReadFilter accepts Log Spectrum filters only
				// in 1.02 files.
				if (ReadFilters(reader, version102, out message, ref log, out tmp) == ParseMode.Lenient)
				{
					message = stage + " - " + message;
					break;
				}
				channel.Filters = tmp;
				success = true;
			}
			if (success)
			{
				str = "";
			}
			else
			{
				str = "Could not read file: " + '\r' + "The files uses an unknown format. The parser stopped at line position: " + Convert.ToString(reader.LineNumber);
				str = str + '\r' + '\r' + message + '\r';

				// A partly filled channel is discarded, so callers get null on failure.
				channel = null;

			}
			// The returned mode is the entry's mode: Strict on success and Lenient on any failure.
			entry = new ConfigEntry(success ? ParseMode.Strict : ParseMode.Lenient, log, str, filePath);
			return entry.Mode;
		}

		/// <summary>
		/// Wraps the StreamReader in a KeyReader and parses with the overload above; the caller
		/// still owns streamReader.
		/// </summary>
		public static ParseMode ParseFilterBank(StreamReader streamReader, out MixerChannel channel, out ConfigEntry entry)
		{
			KeyReader reader = new KeyReader(streamReader);
			return ParseFilterBank(reader, out channel, out entry);
		}
	}
}
