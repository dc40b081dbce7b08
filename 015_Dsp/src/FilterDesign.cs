/*
 * Describes one analog-prototype filter by type, shape, order, cutoff, alignment, Q and gain, and
 * computes its complex frequency response at a list of frequencies. ComputeFilter picks a
 * normalized denominator polynomial and a frequency scale from the shape and alignment. It
 * evaluates them as low-pass or high-pass ratios through EvaluateResponse and combines those
 * ratios according to the type. SetApproximation and SetResponse keep shape, order and alignment
 * within what GetResponses, GetOrders and GetShapes allow. Read and Write store the enums as
 * indices into the static tables.
 */
using System;

namespace s3
{
	//######################################################################

	public class FilterDesign : IBinarySerializable,

						IReadable,

						IWritable,

						IObjectProvider
	{
		//########################################
		//########################################
		#region code

		//########################################
		//#	properties

		FilterType filterType;
		FilterShape filterShape;
		int order;
		double frequency;
		FilterAlignment alignment;
		double q;
		double gain;

 		#endregion






		//########################################
		//########################################
		#region code

		public FilterDesign()
		{
			// Defaults are low-pass Butterworth, order 2, Q 1, gain 10, -3 dB alignment and cutoff
			// 1000. Note that the argument order is q, gain, alignment, frequency.
			Initialize(FilterType.LowPass, FilterShape.Butterworth, 2, 1, 10, FilterAlignment.Minus3dB, 1000);
		}



		public FilterDesign(
			FilterType type,
			FilterShape shape,
			int order,
			double q,
			double gain,
			FilterAlignment alignment,
			double frequency)
		{
			Initialize(type, shape, order, q, gain, alignment, frequency);
		}



		void Initialize(
			FilterType type,
			FilterShape shape,
			int order,
			double q,
			double gain,
			FilterAlignment alignment,
			double frequency)
		{
			filterType = type;
			filterShape = shape;
			this.order = order;
			this.frequency = frequency;
			this.alignment = alignment;
			this.q = q;
			this.gain = gain;
		}





		public FilterDesign Clone()
		{
			// These arguments follow the constructor's parameter order, not the field order.
			FilterDesign l = new FilterDesign(
				filterType, filterShape, order,
				q, gain, alignment, frequency);

			return l;
		}





		public FilterType Type
		{
			get
			{
				return filterType;
			}
		}



		public FilterShape Shape
		{
			get
			{
				return filterShape;
			}
		}



		public int Order
		{
			get
			{
				return order;
			}
		}



		// cutoff frequency
		public double Frequency
		{
			get
			{
				return frequency;
			}
			set
			{
				frequency = value;
			}
		}



		public FilterAlignment Alignment
		{
			get
			{
				return alignment;
			}
		}



		// gain in dB
		public double Gain
		{
			get
			{
				return gain;
			}
			set
			{
				gain = value;
			}
		}



		// Q
		public double Q
		{
			get
			{
				return q;
			}
			set
			{
				q = value;
			}
		}





		public void SetShape(FilterAlignment value)
		{
			// Only alignments returned by GetShapes for the current shape are accepted; anything
			// else throws ArgumentException.
			if (!IsAlignmentAllowed(value))
				throw new ArgumentException( );

			alignment = value;
		}





		void EnsureAlignment()
		{
			// Falls back to the first allowed alignment. For Biquad that is
			// default(FilterAlignment), the only element of its array.
			if (!IsAlignmentAllowed(alignment))
				alignment = GetShapes()[0];
		}





		bool IsAlignmentAllowed(FilterAlignment value)
		{
			FilterAlignment[] l;

			l = GetShapes();
			foreach (FilterAlignment j in l)
				if (j == value)
					return true;

			return false;
		}





		/// <summary>
		/// Unlike the other setters, this stores the order without checking it against GetOrders.
		/// </summary>
		public void SetOrder(int value)
		{
			order = value;
		}





		/// <summary>
		/// Resets an order that is not in GetOrders for the current shape and type to the list's
		/// first entry. For example, LinkwitzRiley with order 3 becomes 2, or 4 for the peak types.
		/// </summary>
		void EnsureOrder()
		{
			bool l = false;
			int[] j = GetOrders();
			foreach (int i in j)
				if (i == order)
				{
					l = true;
					break;
				}

			if (!l)
				order = j[0];
		}





		public void SetResponse(FilterShape value)
		{
			filterShape = value;
			// The allowed orders and alignments depend on the shape, so both are rechecked after
			// it changes.
			EnsureOrder();
			EnsureAlignment();
		}





		/// <summary>
		/// GetResponses returns null for types it does not list, so this assumes filterType is one
		/// of the listed types.
		/// </summary>
		void EnsureShape()
		{
			bool l = false;
			FilterShape[] j = GetResponses();
			foreach (FilterShape i in j)
				if (i == filterShape)
				{
					l = true;
					break;
				}

			if (!l)
				filterShape = j[0];
		}





		public void SetApproximation(FilterType value)
		{
			filterType = value;
			// The shape is fixed first because the allowed orders and alignments depend on it. For
			// example, switching a Butterworth low-pass to Peak forces the shape to Biquad, the
			// order to 2 and the alignment to the default.
			EnsureShape();
			EnsureOrder();
			EnsureAlignment();
		}





		/// <summary>
		/// Evaluates den[0]/D(s), where D(s) = Σ den[k]·s^k. The low-pass case uses s =
		/// j·scale·f/cutoff, and the high-pass case uses s = -j·scale·cutoff/f, so the low-pass
		/// gain at DC is 1. Example: a first-order Butterworth with den = [1,1], scale 1 and f =
		/// cutoff gives 1/(1+j), whose squared magnitude is 0.5.
		/// </summary>
		void EvaluateResponse(double[] denominator, double[] frequencies,
						double cutoff, double scale,
						bool highPass, out Complex[] response)
		{
			response = new Complex[frequencies.Length];

			Complex exp = new Complex(denominator[0], 0);



			for (int i = 0; i < frequencies.Length; ++i)
			{
				double phase = scale;

				if (!highPass)
					phase = phase * frequencies[i] / cutoff;
				else
					phase = -phase * (1 / (frequencies[i] / cutoff));

				Complex w = new Complex(0, phase);
				Complex factor = new Complex(1, 0);



				response[i] = new Complex(denominator[0], 0);

				for (
					int j = 1;
					j < denominator.Length;
					++j)
				{
					// factor holds s^j, built with one complex multiply per term.
					factor *= w;

					response[i] =
						response[i] +
						denominator[j] * factor;
				}

				response[i] = exp / response[i];
			}
		}





		public void ComputeFilter(double[] frequencies, out Complex[] response)
		{
			double m = 1;
			double m2 = 1;
			double[] den = new double[0];

			response = new Complex[frequencies.Length];





			// maxMul is the power level the response should have at the cutoff: 0.5 for -3 dB and
			// 0.25 for -6 dB. Other alignments keep 1, and PhaseMatched sets flat instead.
			double maxMul = 1;
			bool flat = false;
			switch (alignment)
			{
				case FilterAlignment.Minus3dB:
					maxMul = .5;
					break;



				case FilterAlignment.Minus6dB:
					maxMul = .25;
					break;



				case FilterAlignment.PhaseMatched:
					flat = true;
					break;
			}





			switch (filterShape)
			{
				case FilterShape.Butterworth:
					// With maxMul 1, c2 is 0 and the scale comes out 0, which makes the response 1
					// at every frequency.
					m = ButterworthScale(order, maxMul);

					ButterworthDenominator(order, out den);
					break;

				case FilterShape.Bessel:
					// Bessel takes a tabulated scale for -3 dB or -6 dB, the phase-matched table
					// for PhaseMatched, and otherwise keeps m = 1.
					if (maxMul != 1)
						m = BesselScale(order, maxMul);
					else if (flat)
						m = BesselFlatScale(order);

					BesselDenominator(order, out den);
					break;

				case FilterShape.LinkwitzRiley:
					// Uses a half-order Butterworth at the -3 dB level. The squaring at the end
					// puts the cutoff at 0.25 power (-6 dB). Setting m2 = 0.5 halves the gain in
					// dB so the squaring restores it: 10 dB gives 10^(5/20) ≈ 1.78 before squaring
					// and ≈ 3.16 after.
					double lunch = .5;

					int halfOrder = order / 2;
					
					
					m = ButterworthScale(halfOrder, lunch);
					ButterworthDenominator(halfOrder, out den);

					m2 = .5;
					break;

				case FilterShape.Biquad:
					SecondOrderDenominator(order, q, out den);
					m = 1;
					break;
			}





			switch (filterType)
			{
				case FilterType.LowPass:
					EvaluateResponse(den, frequencies, frequency, m, false, out response);
					break;

				case FilterType.HighPass:
					EvaluateResponse(den, frequencies, frequency, m, true, out response);
					break;

				// all-pass as ratio of conjugate responses

				case FilterType.AllPass:
					Complex[] hp;
					Complex[] lp;
					// hp is den0/D(s) and lp is den0/D(-s), so hp/lp = D(-s)/D(s). With real
					// coefficients this has magnitude 1 on the imaginary axis.
					EvaluateResponse(den, frequencies, frequency, m, false, out hp);
					EvaluateResponse(den, frequencies, frequency, -m, false, out lp);

					VectorMath.DivideArrays(hp, lp);

					response = hp;
					break;

				// peak encoded with individual filters

				case FilterType.Peak:
				case FilterType.PeakSymmetric:
					Complex[] lp2, hp2;

					EvaluateResponse(den, frequencies, frequency, m, false, out lp2);
					EvaluateResponse(den, frequencies, frequency, m, true, out hp2);

					// Computing 1 - (LP + HP) leaves the band-pass part. For the Biquad
					// denominator [1, 1/q, 1] this is (s/q)/(s² + s/q + 1), which equals 1 at the
					// cutoff (s = j).
					VectorMath.AddArrays(lp2, hp2);
					VectorMath.MultiplyScalar(lp2, new Complex(-1, 0));
					VectorMath.AddScalar(lp2, new Complex(1, 0));

					if (filterType == FilterType.PeakSymmetric && gain < 0)
					{
						// For the symmetric variant with negative gain, this builds the boost for
						// |gain| and passes it to DivideScalarBy with 1.
						double peakMul = Math.Pow(10, (m2 * -gain) / 20.0);

						VectorMath.MultiplyScalar(lp2, new Complex(peakMul - 1, 0));
						VectorMath.AddScalar(lp2, new Complex(1, 0));

						VectorMath.DivideScalarBy(lp2, new Complex(1, 0));
					}
					else
					{
						// The result is 1 + (peak - 1)·BP, which equals peak at the cutoff and
						// approaches 1 away from it. For example, gain 10 dB with m2 1 gives
						// 3.162.
						double peak = Math.Pow(10, (m2 * gain) / 20.0);
						VectorMath.MultiplyScalar(lp2, new Complex(peak - 1, 0));
						VectorMath.AddScalar(lp2, new Complex(1, 0));
					}

					response = lp2;
					break;

				// low shelf, high shelf

				case FilterType.LowShelf:
				case FilterType.HighShelf:
					Complex[] lp3, hp3;

					EvaluateResponse(den, frequencies, frequency, m, false, out lp3);
					EvaluateResponse(den, frequencies, frequency, m, true, out hp3);

					// For the order-1 Biquad denominator [1,1], LP = 1/(1+s) and HP = s/(1+s). The
					// low shelf g·LP + HP is therefore (g + s)/(1 + s), which runs from g at DC to
					// 1 at high frequency.
					double peakMul2 = Math.Pow(10, (m2 * gain) / 20.0);

					if (filterType == FilterType.LowShelf)
					{
						VectorMath.MultiplyScalar(lp3, new Complex(peakMul2, 0));

						if (order == 2)
							VectorMath.MultiplyScalar(hp3, new Complex(-1, 0));
					}
					else
					{
						if (order == 2)
							VectorMath.MultiplyScalar(lp3, new Complex(-1, 0));

						VectorMath.MultiplyScalar(hp3, new Complex(peakMul2, 0));
					}

					VectorMath.AddArrays(lp3, hp3);

					response = lp3;
					break;
			}





			// This squaring runs after the type-specific combination, so it applies to every type
			// that uses LinkwitzRiley.
			if (filterShape == FilterShape.LinkwitzRiley)
				VectorMath.MultiplyArrays(response, response);
		}





		/// <summary>
		/// Returns true for the peak and shelf types when gain is 0; for Peak and PeakSymmetric
		/// this makes 1 + 0·BP equal 1 at every frequency.
		/// </summary>
		public bool IsRippleFree()
		{
			switch (filterType)
			{
				case FilterType.Peak:
				case FilterType.PeakSymmetric:
				case FilterType.LowShelf:
				case FilterType.HighShelf:
					return gain == 0;
			}

			return false;
		}





		public FilterType[] GetApproximations()
		{
			return new FilterType[]
			{
				FilterType.LowPass,
				FilterType.HighPass,
				FilterType.AllPass,
				FilterType.Peak,
				FilterType.PeakSymmetric,
				FilterType.LowShelf,
				FilterType.HighShelf
			};
		}





		/// <summary>
		/// Lists the shapes allowed for the current type and returns null for any type not named
		/// here.
		/// </summary>
		public FilterShape[] GetResponses()
		{
			switch (filterType)
			{
				case FilterType.LowPass:
				case FilterType.HighPass:
					return new FilterShape[] 
					{ 
						FilterShape.Butterworth,
						FilterShape.LinkwitzRiley,
						FilterShape.Bessel
					};

				case FilterType.AllPass:
					return new FilterShape[] 
					{ 
						FilterShape.Butterworth,
						FilterShape.LinkwitzRiley,
						FilterShape.Bessel,
						FilterShape.Biquad
					};

				case FilterType.Peak:
				case FilterType.PeakSymmetric:
				case FilterType.LowShelf:
				case FilterType.HighShelf:
					return new FilterShape[] { FilterShape.Biquad };

				default:
					return null;
			}
		}





		/// <summary>
		/// Peak types exclude order 1 for the classical shapes and order 2 for LinkwitzRiley.
		/// LinkwitzRiley orders stay even because the filter is built from a half-order
		/// Butterworth.
		/// </summary>
		public int[] GetOrders()
		{
			switch (filterShape)
			{
				case FilterShape.Butterworth:
				case FilterShape.ChebyshevI:
				case FilterShape.ChebyshevII:
				case FilterShape.Bessel:
					if (filterType == FilterType.PeakSymmetric ||
						filterType == FilterType.Peak)
						return new int[] { 2, 3, 4, 5, 6, 7, 8 };

					return new int[] { 1, 2, 3, 4, 5, 6, 7, 8 };

				case FilterShape.LinkwitzRiley:
					if (filterType == FilterType.PeakSymmetric ||
						filterType == FilterType.Peak)
						return new int[] { 4, 6, 8 };

					return new int[] { 2, 4, 6, 8 };

				case FilterShape.Biquad:
					if (filterType == FilterType.PeakSymmetric ||
						filterType == FilterType.Peak)
						return new int[] { 2 };

					if (filterType == FilterType.LowShelf ||
						filterType == FilterType.HighShelf)
						return new int[] { 1 };

					return new int[] { 1, 2 };

				default:
					return new int[] { 1 };
			}
		}





		public FilterAlignment[] GetShapes()
		{
			switch (filterShape)
			{
				case FilterShape.Butterworth:
					return new FilterAlignment[]
					{ 
						FilterAlignment.Minus3dB
					};

				case FilterShape.Bessel:
					return new FilterAlignment[]
					{ 
						FilterAlignment.Minus3dB,
						FilterAlignment.Minus6dB,
						FilterAlignment.PhaseMatched
					};

				case FilterShape.LinkwitzRiley:
					return new FilterAlignment[]
					{ 
						FilterAlignment.Minus6dB
					};

				case FilterShape.Biquad:
				default:
					// This is an array holding a single default(FilterAlignment), so Biquad and
					// unlisted shapes allow only that value.
					return new FilterAlignment[1];
			}
		}





		public bool IsStable()
		{
			return true;
		}





		public bool UsesShape()
		{
			if (filterShape == FilterShape.Butterworth ||
				filterShape == FilterShape.Bessel ||
				filterShape == FilterShape.LinkwitzRiley)
				return true;

			return false;
		}





		public bool SupportsCascade()
		{
			if (filterShape == FilterShape.Biquad && order > 1)
				return true;

			return false;
		}





		public bool IsInverseType()
		{
			if (filterType == FilterType.Peak ||
				filterType == FilterType.PeakSymmetric ||
				filterType == FilterType.LowShelf ||
				filterType == FilterType.HighShelf)
				return true;

			return false;
		}





		/// <summary>
		/// Returns the coefficient of s^n in the reverse Bessel polynomial: (2m-n)! /
		/// (2^(m-n)·n!·(m-n)!). For order 2 the coefficients are 3, 3, 1, so BesselDenominator
		/// yields [3, 3, 1] and the DC gain den[0]/D(0) is 1.
		/// </summary>
		double BesselCoefficient(int order,
						int index)
		{
			int m = (int)order;
			int n = (int)index;
			return MathUtil.Factorial(2 * m - n) / (Math.Pow(2, (double)(m - n)) *
				   MathUtil.Factorial(n) * MathUtil.Factorial(m - n));
		}

		void BesselDenominator(int order, out double[] den)
		{
			den = new double[order + 1];
			for (int i = 0; i <= order; i++)
				den[i] = BesselCoefficient(order, i);
		}





		/// <summary>
		/// Looks up a value by level 0.5 or 0.25 and order 1 to 8. The level is compared exactly,
		/// and any other level or order returns 1.
		/// </summary>
		double BesselScale(int order, double level)
		{
			if (level == 0.5)
			{
				switch (order)
				{
					case 1:
						return 1.00000000000000;
					case 2:
						return 1.36165412871613;
					case 3:
						return 1.75567236868121;
					case 4:
						return 2.11391767490422;
					case 5:
						return 2.42741070215263;
					case 6:
						return 2.70339506120292;
					case 7:
						return 2.95172214703872;
					case 8:
						return 3.17961723751065;
				}
			}
			else if (level == 0.25)
			{
				switch (order)
				{
					case 1:
						return 1.73205080756888;
					case 2:
						return 1.97694888987955;
					case 3:
						return 2.42454770439973;
					case 4:
						return 2.88602284792378;
					case 5:
						return 3.32415542718002;
					case 6:
						return 3.72655755891719;
					case 7:
						return 4.09207415068004;
					case 8:
						return 4.42556630305568;
				}
			}

				return 1;
		}





		/// <summary>
		/// Covers orders 1 to 8; any other order returns 1.
		/// </summary>
		double BesselFlatScale(int order)
		{
			switch (order)
			{
				case 1:
					return 1.0000000232051;
				case 2:
					return 1.73205084237653;
				case 3:
					return 2.48134247792628;
				case 4:
					return 3.24037034920393;
				case 5:
					return 4.00574980621619;
				case 6:
					return 4.77560085578494;
				case 7:
					return 5.54874732776731;
				case 8:
					return 6.32439553519847;
			}


			return 1;
		}





		/// <summary>
		/// Returns x0^n·Π_{i=1..n} cos((i-1)π/2m)/sin(iπ/2m), where x0 = (1/m)^(1/m). For order 2,
		/// x0 ≈ 0.7071, p[1] = 1 and p[2] = 0.5.
		/// </summary>
		double ButterworthCoefficient(int order,
						int index)
		{
			int m = (int)order;
			int n = (int)index;
			double x0 = Math.Pow(1.0 / m, 1.0 / m);
			double[] p = new double[n + 1];
			p[0] = 1;
			for (int i = 1; i <= n; i++)
				p[i] =
					p[i - 1] * x0 * Math.Cos(((double)(i - 1)) * Math.PI / (2.0 * m)) /
					Math.Sin((double)i * Math.PI / (2.0 * m));
			return p[n];
		}

		/// <summary>
		/// Stores the coefficients reversed: den[i] = coefficient(order - i). Order 2 gives [0.5,
		/// 1, 1]. With scale x0 at the cutoff, s = 0.7071j and D = 0.7071j, so |H|² = 0.25/0.5 =
		/// 0.5.
		/// </summary>
		void ButterworthDenominator(int order, out double[] den)
		{
			den = new double[order + 1];
			for (int i = 0; i <= order; i++)
				den[i] =ButterworthCoefficient(order, order - i);
		}





		/// <summary>
		/// Returns x0·c2^(1/m) with c2 = sqrt(1/level - 1), which makes the power response equal
		/// level at the cutoff. Level 0.5 gives c2 = 1 and a scale equal to x0; level 0.25 gives c2
		/// = √3.
		/// </summary>
		double ButterworthScale(int order, double level)
		{
			int m = (int)order;
			double c2 = Math.Sqrt(1.0 / level - 1.0);
			double x0 = Math.Pow(1.0 / m, 1.0 / m);
			double x1 = Math.Pow(1.0 / c2, 1.0 / m);
			return x0 / x1;
		}





		void SecondOrderDenominator(int order,
			   double q,
			   out double[] den)
		{
			if (order == 1)
			{
				den = new double[order + 1];
				den[0] = 1;
				den[1] = 1;
				return;
			}

			// Every order other than 1 is treated as 2, giving [1, 1/q, 1].
			order = 2;
			den = new double[order + 1];
			den[0] = 1;
			den[1] = 1 / q;
			den[2] = 1;
		}





		public int Read(IBinaryReader reader)
		{
			long l = reader.GetPosition();
			int dwSize = reader.ReadInt32();
			if (dwSize <= 0)
				return -1;

			short round = reader.ReadInt16();
			if (round < 0 || round > 0)
				return -1;

			short version = reader.ReadInt16();
			if (version >= 0)
			{
				int type = reader.ReadInt32();
				// Out-of-range indices, including the -1 that Write emits for values missing from
				// a table, leave the current field unchanged.
				if (type >= 0 && type < typeTable.Length)
					filterType = typeTable[type];

				int domain = reader.ReadInt32();
				if (domain >= 0 && domain < shapeTable.Length)
					filterShape = shapeTable[domain];

				// The order is taken as stored, without checking it against GetOrders.
				order = reader.ReadInt32();

				frequency = reader.ReadDouble();

				int waveform = reader.ReadInt32();
				if (waveform >= 0 && waveform < alignmentTable.Length)
					alignment = alignmentTable[waveform];

				// unused

				reader.ReadDouble();

				// The double before Q is skipped; Write puts 0 there.
				q = reader.ReadDouble();



				gain = reader.ReadDouble();
			}



			// Always seeks to the block end and returns 0, even when a negative version skipped
			// every field.
			reader.SetPosition(l + dwSize);

			return 0;
		}





		public void Write(IBinaryWriter writer)
		{
			BlockLengthPatcher patcher = new BlockLengthPatcher(writer);
			patcher.BeginBlock();

			short round = 0;
			writer.WriteInt16(round);

			short ver = 0;
			writer.WriteInt16(ver);



			// Finds the value's index in typeTable, or -1 if it is absent. The table order defines
			// the stored integers.
			int type = -1;
			for (int i = 0; i < typeTable.Length; i++)
			{
				if (typeTable[i] == filterType)
				{
					type = i;
					break;
				}
			}
			writer.WriteInt32(type);

			// Shapes such as ChebyshevI and ChebyshevII are not in shapeTable, so they are written
			// as -1.
			int domain = -1;
			for (int i = 0; i < shapeTable.Length; i++)
			{
				if (shapeTable[i] == filterShape)
				{
					domain = i;
					break;
				}
			}
			writer.WriteInt32(domain);



			writer.WriteInt32(order);
				// order



			writer.WriteDouble(frequency);
				// cutoff frequency

			int waveform = -1;
			for (int i = 0; i < alignmentTable.Length; i++)
			{
				if (alignmentTable[i] == alignment)
				{
					waveform = i;
					break;
				}
			}
			writer.WriteInt32(waveform);
				// alignment

			writer.WriteDouble(0);
				// unused

			writer.WriteDouble(q);
				// Q



			writer.WriteDouble(gain);
				// gain



			patcher.EndBlock();
		}





		object IObjectProvider.GetObject()
		{
			return this.Clone();
		}





		//############

		internal static void DemoNormalizedBessel()
		{
			FilterDesign filter;
			Complex[] result;

			filter = new FilterDesign(FilterType.LowPass,
						FilterShape.Bessel,
						8,
						1,
						10,
						FilterAlignment.Minus3dB,
						1000);

		double[] freqs = { 1000 };

			filter.ComputeFilter(freqs, out result);

		// Multiplying by the conjugate leaves |H|² in the real part.
		result[0] = result[0] * new Complex(result[0].Real, -result[0].Imaginary);
		}





		internal static void DemoInverseBessel()
		{
			FilterDesign filter;
			Complex[] result;

			filter = new FilterDesign(
						FilterType.Peak,
						FilterShape.Biquad,
						2,			// order
						1,			// Q
						10,			// gain
						FilterAlignment.Minus3dB,
						1000);		// cutoff frequency

			double[] freqs = { 1000 };

			filter.ComputeFilter(freqs, out result);

			// At the cutoff this Peak Biquad gives 10^(10/20) ≈ 3.162, so the product is about 10.
			result[0] = result[0] * new Complex(result[0].Real, -result[0].Imaginary);
		}





		internal static void BuildSampleFilters()
		{
		FilterDesign lowshelf =
			new FilterDesign(FilterType.Peak, FilterShape.Biquad, 2, 1, 10, FilterAlignment.Minus3dB, 1000);

		FilterDesign highshelf =
			new FilterDesign(FilterType.Peak, FilterShape.Biquad, 2, 1, 0, FilterAlignment.Minus3dB, 1000);

		FilterDesign lowpass =
			new FilterDesign(FilterType.LowPass, FilterShape.Bessel, 8, 1, 10, FilterAlignment.Minus3dB, 1000);

		FilterDesign bandpass =
			new FilterDesign(FilterType.AllPass, FilterShape.Butterworth, 8, 1, 10, FilterAlignment.Minus3dB, 2000);
		}





		/// <summary>
		/// Positions in these tables are the stored integers, so the entries must keep their order.
		/// In alignmentTable, index 0 is None.
		/// </summary>
		static readonly FilterType[] typeTable =
		{
			FilterType.LowPass,
			FilterType.HighPass,
			FilterType.AllPass,
			FilterType.Peak,
			FilterType.PeakSymmetric,
			FilterType.LowShelf,
			FilterType.HighShelf
		};

		static readonly FilterShape[] shapeTable =
		{
			FilterShape.Butterworth,
			FilterShape.LinkwitzRiley,
			FilterShape.Bessel,
			FilterShape.Biquad
		};

		static readonly FilterAlignment[] alignmentTable =
		{
			FilterAlignment.None,
			FilterAlignment.Minus3dB,
			FilterAlignment.Minus6dB,
			FilterAlignment.PhaseMatched
		};

		#endregion
	} // FilterDesign
}
