/*
 * Provides static array arithmetic for signal processing. Element-wise operations run in place on
 * Complex and double arrays, and each whole-array form delegates to a Range form that touches
 * indices start to start+count-1 and does nothing when count is zero or negative. The rotation
 * methods turn polar or complex spectra through shared cosine and sine lookup tables. EnsureTables
 * builds these tables once under a mutex, and each rotation method checks the volatile tablesReady
 * flag before reading them. Further helpers unwrap phase sequences and integrate sampled data
 * between fractional positions.
 */
using System;

namespace s3
{
	public class VectorMath
	{
		/// <summary>
		/// Filled by the table builders: an angle phi maps to table index tableOffset +
		/// round(phi*tableScale), and tableRange bounds the angles looked up without wrapping.
		/// </summary>
		private static double tableRange;
		private static int tableOffset, tableScale;
		private static float[] cosTable, sinTable;
		/// <summary>
		/// Volatile, so a thread that reads true also sees the finished tables and can skip the
		/// mutex.
		/// </summary>
		private static volatile bool tablesReady;
		private static System.Threading.Mutex tableMutex = new System.Threading.Mutex();
		public enum IntegrationMode: int {Rectangular, Averaged, Trapezoidal};

		/// <summary>
		/// Passed as the resolution argument to both table builders.
		/// </summary>
		private const double TableResolution = 0.00005;
		#region Vector Algebra functions
		//********* basic vector algebra functions ******************/
		public static void AddScalar(Complex[] values, Complex operand)
		{
			AddScalarRange(values, operand,0,values.Length);
		}

		public static void AddScalarRange(Complex[] values, Complex operand, int start, int count)
		{
			if (count>0)
			{
				for (int i=start; i<(start+count); i++)
				{
					values[i] += operand;
				}
			}
		}

		public static void AddArrays(Complex[] values, Complex[] operands)
		{
			AddArraysRange(values, operands,0,values.Length);
		}

		/// <summary>
		/// Indices start through start+count-1 must exist in both arrays; each element is combined
		/// only with the operand at the same index.
		/// </summary>
		public static void AddArraysRange(Complex[] values, Complex[] operands, int start, int count)
		{
			if (count>0)
			{
				for (int i=start; i<(start+count); i++)
				{
					values[i] += operands[i];
				}
			}
		}
		public static void SubtractArrays(Complex[] values, Complex[] operands)
		{
			SubtractArraysRange(values, operands,0,values.Length);
		}

		public static void SubtractArraysRange(Complex[] values, Complex[] operands, int start, int count)
		{
			if (count>0)
			{
				for (int i=start; i<(start+count); i++)
				{
					values[i] -= operands[i];
				}
			}
		}
		public static void MultiplyScalar(Complex[] values, Complex operand)
		{
			MultiplyScalarRange(values, operand, 0, values.Length);
		}

		public static void MultiplyScalarRange(Complex[] values, Complex operand, int start, int count)
		{
			if (count>0)
			{
				for (int i=start; i<(start+count); i++)
				{
					values[i] = operand * values[i];
				}
			}
		}

		public static void MultiplyArrays(Complex[] values, Complex[] operands)
		{
			MultiplyArraysRange(values, operands, 0, values.Length);
		}

		public static void MultiplyArraysRange(Complex[] values, Complex[] operands, int start, int count)
		{
			if (count>0)
			{
				for (int i=start; i<(start+count); i++)
				{
					values[i] = values[i] * operands[i];
				}
			}
		}

		public static void DivideScalarBy(Complex[] values, Complex operand)
		{
			DivideScalarByRange(values, operand, 0, values.Length);
		}

		/// <summary>
		/// The operand is the numerator: an element of 4 with operand 2 becomes 0.5, the reverse of
		/// dividing the array by a scalar.
		/// </summary>
		public static void DivideScalarByRange(Complex[] values, Complex operand, int start, int count)
		{
			if (count>0)
			{
				for (int i=start; i<(start+count); i++)
				{
					values[i] = operand / values[i];
				}
			}
		}

		public static void DivideArrays(Complex[] values, Complex[] operands)
		{
			DivideArraysRange(values, operands, 0, values.Length);
		}

		public static void DivideArraysRange(Complex[] values, Complex[] operands, int start, int count)
		{
			if (count>0)
			{
				for (int i=start; i<(start+count); i++)
				{
					values[i] = values[i]/operands[i];
				}
			}
		}

		public static void SquareElements(Complex[] values)
		{
			SquareElementsRange(values, 0, values.Length);
		}

		public static void SquareElementsRange(Complex[] values, int start, int count)
		{
			if (count >0)
			{
				for (int i=start; i<(start+count); i++)
				{
					values[i] = (values[i] * values[i]);
				}
			}
		}

		/// <summary>
		/// Sums the range, then divides by count as a double; a count of zero or less returns the
		/// untouched new Complex().
		/// </summary>
		public static Complex ElementAverage(Complex[] values, int start, int count)
		{
			Complex res = new Complex();
			if (count >0)
			{
				for (int i=start; i<(start+count); i++)
				{
					res += values[i];
				}

				res = res / (double)count;
			}
			return res;

		}

		public static double Max(double[] values) {
			int index;
			// GetLowerBound(0) is 0 for a C# single-dimension array, so this scans the whole
			// array.
			return FindMax(values, values.GetLowerBound(0), values.Length, out index);
		}

		public static double MaxRange(double[] values, int start, int count) {
			int index;
			return FindMax(values, start, count, out index);
		}

		/// <summary>
		/// The strict &gt; keeps the first index among equal maxima. A count of zero or less
		/// returns 0 with index 0, so callers must check count to tell that apart from a real zero
		/// at index 0.
		/// </summary>
		public static double FindMax(double[] values, int start, int count, out int index) {
			double result = 0;
			index = 0;
			
			if ( count > 0) {
				result = values[start];
				index = start;
				for (int i=start+1; i<start+count; i++) {
					if (values[i] > result) {
						result = values[i];
						index = i;
					}
				}
			}

			return result;
		}

	
		public static double Min(double[] values) {
			int index;
			return FindMin(values, values.GetLowerBound(0), values.Length, out index);
		}

		public static double MinRange(double[] values, int start, int count) {
			int index;
			return FindMin(values, start, count, out index);
		}

		/// <summary>
		/// Same scan as FindMax with &lt;, so the first of equal minima wins and an empty range
		/// returns 0 at index 0.
		/// </summary>
		public static double FindMin(double[] values, int start, int count, out int index) {
			double result = 0;
			index = 0;

			if (count>0) {
				result = values[start];
				index = start;
				for (int i=start+1; i<start+count; i++) {
					if (values[i] < result) {
						result = values[i];
						index = i;
					}
				}
			}

			return result;
		}

		public static void Power(double[] values, double exponent) {
			PowerRange(values, exponent, 0, values.Length);
		}

		public static void PowerRange(double[] values, double exponent, int start, int count)
		{
			if (count>0)
			{
				for (int i=start; i<(start+count); i++)
				{
					values[i] = System.Math.Pow(values[i],exponent);
				}
			}
		}

	
		public static double[] Copy(double[] values)
		{
			double[] res = new double[values.Length];

			// Arrays shorter than 100 elements are copied one element at a time into the new
			// array.
			if (values.Length<100)
			{
				for (int i=0; i<values.Length; i++)
				{
					res[i]=values[i];
				}
			}
			else
			{
				FourierFacade.Transform(values,res);
			}
			return res;
		}

		/***************************************************/

		/****************** double vecfunctions ************/

		public static void AddConstant(double[] values, double operand) {
			AddConstantRange(values, operand, 0, values.Length);
		}

		public static void AddConstantRange(double[] values, double operand, int start, int count)
		{
			if (count>0)
			{
				for (int i=start; i<(start+count); i++)
				{
					values[i] += operand;
				}
			}
		}

		public static void AddVectors(double[] values, double[] operands)
		{
			AddVectorsRange(values, operands, 0, values.Length);
		}

		public static void AddVectorsRange(double[] values, double[] operands, int start, int count)
		{
			if (count>0)
			{
				for (int i=start; i<(start+count); i++)
				{
					values[i] += operands[i];
				}
			}
		}

		public static void SubtractVectors(double[] values, double[] operands) {
			SubtractVectorsRange(values, operands, 0, values.Length);
		}

		public static void SubtractVectorsRange(double[] values, double[] operands, int start, int count) {
			if (count>0)
			{
				for (int i=start; i<(start+count); i++)
				{
					values[i] -= operands[i];
				}
			}
		}

		public static void ScaleVector(double[] values, double factor) {
			ScaleVectorRange(values, factor, 0, values.Length);
		}

		public static void ScaleVectorRange(double[] values, double factor, int start, int count) {
			if (count>0)
			{
				for (int i=start; i<(start+count); i++)
				{
					values[i] = factor * values[i];
				}
			}
		}

		/// <summary>
		/// Writes each product into result at the same index and leaves left and right untouched;
		/// result must be at least as long as left.
		/// </summary>
		public static void MultiplyInto(double[] left, double[] right, double[] result) {
			MultiplyIntoRange(left, right, left.GetLowerBound(0), left.Length, result);
		}

		public static void MultiplyIntoRange(double[] left, double[] right, int start, int count, double[] result) {
			if (count>0)	{
				for (int i=start; i<(start+count); i++) {
					result[i] = left[i] * right[i];
				}
			}
		}

		public static void MultiplyVectors(double[] values, double[] operands) {
			MultiplyVectorsRange(values, operands, 0, values.Length);
		}

		public static void MultiplyVectorsRange(double[] values, double[] operands, int start, int count) {
			if (count>0) {
				for (int i=start; i<(start+count); i++) {
					values[i] = values[i] * operands[i];
				}
			}
		}

		/***************************************************/

		/****************** complex vecfunctions ************/

		public static void AddPairs(double[] real, double[] imag, double[] addReal, double[] addImag) {
			// Both loops run to real.Length, so imag, addReal and addImag must be at least that
			// long; below 100 elements the sums land in real and imag in place.
			if (real.Length < 100) {
				for (int i=0; i<real.Length; i++) {
					real[i] = real[i] + addReal[i];
				}
		
				for (int i=0; i<real.Length; i++) {
					imag[i] = imag[i] + addImag[i];
				}
			}
			else
			{
				FourierFacade.Normalize(addReal, real);
				FourierFacade.Normalize(addImag, imag);
			}
		}

		/// <summary>
		/// Each part is scaled over its own length, so real and imag may differ in size.
		/// </summary>
		public static void ScaleBoth(double[] real, double[] imag, double factor) {
			for (int i=0; i<real.Length; i++) {
				real[i] = factor * real[i];
			}
			for (int i=0; i<imag.Length; i++) {
				imag[i] = factor * imag[i];
			}
		}

		/// <summary>
		/// Takes imag before real, and multiplies each value by the conjugate of the matching other
		/// entry: for a+bi against z+wi, real becomes a*z+b*w and imag becomes b*z-a*w. So 1+2i
		/// against 3+4i gives 11+2i. The temporaries are needed because real[i] is overwritten
		/// before imag[i] uses a.
		/// </summary>
		public static void ComplexMultiply(double[] imag, double[] real, double[] otherReal, double[] otherImag) {
			for (int i=0; i < imag.Length; i++) {
				double w;
				double z;
				double a;
				double b;
				//save 
				z = otherReal[i];
				w = otherImag[i];
				a = real[i];
				b = imag[i];
				//perform complex multiplication
				real[i] = a * z + b * w;
				imag[i] = b * z - a * w;
			}
		}

		/// <summary>
		/// Divides each value by the conjugate of the matching other entry. tempR ends as
		/// otherReal²+otherImag², and the negated imaginary copy turns ComplexMultiply's conjugate
		/// into an ordinary product; both parts are then divided by tempR. For 3+4i against 1+2i,
		/// the product is -5+10i, which over 5 gives -1+2i. An other entry of zero magnitude
		/// divides by zero.
		/// </summary>
		public static void ConvolveSpectra(double[] imag, double[] real, double[] otherReal, double[] otherImag) {
			double[] tempR = Copy(otherReal);
			double[] tempI = Copy(otherImag);
			SquareVector(tempR);
			SquareVector(tempI);
			AddVectors(tempR, tempI);
			double[] negatedImag = Copy(otherImag);
			ScaleVector(negatedImag, -1);
			ComplexMultiply(imag, real, otherReal, negatedImag);
			DivideVectors(imag, tempR);
			DivideVectors(real, tempR);
		}

		/***************************************************/

		public static void DivideScalarByVector(double[] values, double operand)	{
			DivideScalarByVectorRange(values, operand, 0, values.Length);
		}

		/// <summary>
		/// Each element becomes operand over itself; a zero element yields infinity or NaN under
		/// IEEE double rules.
		/// </summary>
		public static void DivideScalarByVectorRange(double[] values, double operand, int start, int count)	{
			if (count>0)	{
				for (int i=start; i<(start+count); i++)	{
					values[i] = operand / values[i];
				}
			}
		}

		public static void DivideVectors(double[] values, double[] operands) {
			DivideVectorsRange(values, operands, 0, values.Length);
		}

		public static void DivideVectorsRange(double[] values, double[] operands, int start, int count) {
			if (count>0)	{
				for (int i=start; i<(start+count); i++)	{
					values[i] = values[i]/operands[i];
				}
			}
		}

		public static void SquareVector(double[] values) {
			SquareVectorRange(values, 0, values.Length);
		}

		public static void SquareVectorRange(double[] values, int start, int count)
		{
			if (count >0)
			{
				for (int i=start; i<(start+count); i++)
				{
					values[i] =  (values[i] * values[i]);
				}
			}
		}

		/// <summary>
		/// Returns 0 when count is zero or less.
		/// </summary>
		public static double Average(double[] values, int start, int count)
		{
			double res=0;

			if (count>0)
			{
				for (int i=start; i<(start+count); i++)
				{
					res+=values[i];
				}

				res/=count;
			}
			return res;
		}

		#endregion /*vector algebra functions*/

		VectorMath()
		{
		}
		#region ROOT order FFT functions

		/// <summary>
		/// tablesReady is checked again inside the mutex so that only the first of several racing
		/// callers builds the tables. Both builders write the same offset, scale and range outputs,
		/// and the sine builder's values overwrite the cosine builder's. The two tables must
		/// therefore share that layout for cosTable lookups to land on the right angle.
		/// </summary>
		private static void EnsureTables()
		{
			tableMutex.WaitOne();
			if(!tablesReady)
			{
				CosineTable.BuildCosineTable(TableResolution, out cosTable, out tableOffset, out tableScale, out tableRange);
				SineTable.BuildSineTable(TableResolution, out sinTable, out tableOffset, out tableScale, out tableRange);
				tablesReady = true;
			}
			tableMutex.ReleaseMutex();
		}

		/// <summary>
		/// Turns polar arrays into rectangular ones in place: magnitude ends as
		/// magnitude*cos(phase) and phase ends as magnitude*sin(phase), both read at one shared
		/// table index. The phase array must be at least as long as magnitude.
		/// </summary>
		public static void ApplyPhaseRotation(double[] magnitude, double[] phase)
		{
			if (!tablesReady)
			{
				EnsureTables();
			}
			int l = 0;
			double twopi = 2*Math.PI;
			double invtwopi = 1/twopi;
			for(int i=0; i<magnitude.Length; i++)
			{
				double phi = phase[i];
				// Angles outside ±tableRange first lose the nearest multiple of 2π: if 7 lies
				// outside that range, it becomes 7 - 2π*round(1.114) = 0.717 before scaling.
				if((phi<-tableRange) || (phi>tableRange)) l = tableOffset + (int) System.Math.Round(tableScale*(phi-twopi*System.Math.Round(phi*invtwopi)));
				else l = tableOffset + (int) System.Math.Round(phi*tableScale);
				// The sine product is stored first because both products need the original
				// magnitude[i].
				phase[i] = magnitude[i] * sinTable[l];
				magnitude[i] = magnitude[i] * cosTable[l];
			}
		}

		/// <summary>
		/// Takes imag before real and multiplies each (real, imag) pair in place by cos minus i sin
		/// of 2π*shift*frequency. The first loop handles the leading entries below absval without
		/// wrapping, so those entries must not fall below -absval. Every entry from the first one
		/// at or above absval onward goes through the wrapped formula, whatever its value.
		/// </summary>
		public static  void ApplyPhaseFilter(double[] imag, double[] real, double[] frequencies, double shift)
		{
			if (!tablesReady)
			{
				EnsureTables();
			}
			int l = 0;
			int j = 0;
			// Non-negative frequencies below absval give |2π*shift*f| under tableRange, so their
			// angles index the table directly.
			double absval=tableRange/(2.0*Math.PI*Math.Abs(shift)); //abs val of uj in critical band
			double p2pi_v_ljm=2.0*Math.PI*shift*tableScale; //Used to convert from u-space to memory indicies
			// The loop also stops before the last element, so the final entry always takes the
			// wrapped path.
			while((frequencies[j] < absval) && (j<imag.Length-1)) //Below 
			{
				l = tableOffset + (int) System.Math.Round(p2pi_v_ljm*frequencies[j]); //Calculate the memory index into the Exp table
				double cosval=cosTable[l]; //Retrieve the cosine component
				double sinval=sinTable[l]; //Retrieve the sine component
				double reflM=real[j]; //Store the component of the FT to be corrected
				double imflM=imag[j]; //Store the component of the FT to be corrected
				real[j]= reflM*cosval + imflM*sinval; //One half of complex multiply
				imag[j]= imflM*cosval - reflM*sinval; //Two half of complex multiply
				j=j+1;
			}
			double p2pi_ljm=2*Math.PI*tableScale; // Used to convert from u-space to memory indicies
			for (int i=j;i<imag.Length;i++) //Above the critical band
			{   
				double UxP=frequencies[i]*shift;
				// Keeps only the fractional cycle of frequency*shift: for f = 10.3 and shift 1,
				// UxP-round(UxP) is 0.3, so the index is offset + round(2π*scale*0.3). Math.Round
				// rounds halves to even, so 10.5 wraps to 0.5 and 11.5 wraps to -0.5.
				l = tableOffset + (int) System.Math.Round(p2pi_ljm*(UxP - System.Math.Round(UxP))); //Calculate the memory index into the Exp table
				double cosval=cosTable[l];//Retrieve the cosine component
				double sinval=sinTable[l];//Retrieve the sine component
				double reflM=real[i];//Store the component of the FT to be corrected
				double imflM=imag[i];//Store the component of the FT to be corrected
				real[i]= reflM*cosval + imflM*sinval; //One half of complex multiply
				imag[i]= imflM*cosval - reflM*sinval; //Two half of complex multiply
			}

		}


		/// <summary>
		/// Builds 20 magnitudes in [0, 1) and 20 phases in [-3π, 3π), computed as r*6π - 3π, copies
		/// them and passes the copies to ScaleConverter.PolarToRectangular.
		/// </summary>
		public static void RandomTest()
		{
			int totSamples=20;
			double[] xr = new double[totSamples];
			double[] ur = new double[totSamples];
			System.Random r = new System.Random();
			for (int i=0; i<totSamples; i++)
			{
				xr[i]=r.NextDouble();
				ur[i]=r.NextDouble()*2.0*Math.PI*3.0-1.5*2.0*Math.PI;
			}
			double[] xi = Copy(xr);
			double[] ui = Copy(ur);
			ScaleConverter.PolarToRectangular(xi, ui);
		}

		#endregion


		/// <summary>
		/// Removes 2π jumps in place. delta compares each raw sample with the raw sample before it,
		/// because previous is saved before phase[i] is rewritten; delta2 compares it with the
		/// already unwrapped predecessor. The array must hold at least one element, since an empty
		/// one makes phase[0] throw.
		/// </summary>
		public static void UnwrapPhase(double[] phase)
		{
			double previous, delta;
			double mult;
			int count = phase.Length;
			previous = phase[0];
			mult = 3.1415926535898;
			double add = 2*Math.PI;
			double test = 3.14159265358979;
			for (int i=1; i < count; i++)
			{
				delta = phase[i]- previous;
				double delta2 = phase[i] - phase[i-1];
				previous=phase[i];
				// A step of more than π from the unwrapped predecessor is rebuilt as that
				// predecessor plus the raw jump, corrected by one 2π when the raw jump itself
				// exceeds π. For raw 3.0 then -3.0, delta is -6, so the second sample becomes 3.0
				// - 6 + 2π ≈ 3.283.
				if (Math.Abs(delta2) > test) {
					if (delta > mult)
					{
						phase[i]=phase[i-1]+delta-add;
					}
					else if (delta < -test)
					{
						phase[i]=phase[i-1]+delta+add;
					}
					else
					{
						// A raw jump within ±π here means the predecessor itself was shifted;
						// adding the raw jump carries that shift forward.
						phase[i]=phase[i-1]+delta;
					}
				} else {
					// Adding back phase[i]-phase[i-1] leaves the sample unchanged.
					phase[i]=phase[i-1] + delta2;
				}
			}
		}

		/// <summary>
		/// Sample k sits at position k*step, and lower and upper become the fractional indices theL
		/// and theR. Trapezoidal returns the area in index units, not multiplied by step; Averaged
		/// divides that area by the covered width theR-theL; Rectangular returns a single sample or
		/// a range maximum. The lower bound must not be negative, so that lp2 indexes the array.
		/// </summary>
		public static double IntegrateSamples(double[] samples, double step, double lower, double upper, IntegrationMode mode, out bool reachedEnd) 
		{
			double res = 0;
			double theL, theR;
			double sum=0, weights=0, tweight=0;
			double temp=0;              /* temp is multi-usage      */
			reachedEnd = false;

			int tot = samples.Length;
			int lp2 = (int) Math.Floor(lower/step);
			// Positions past the last sample clamp to it; reachedEnd is set only when upper was
			// clamped while lower still lay before the last sample.
			if (lp2 > tot-1) lp2 =  tot-1;
			theL = (lower/step);
			int up2 = (int) Math.Floor(upper/step);
			if (up2 > tot-1) 
			{
				up2 = tot-1;
				if (lp2<tot-1) reachedEnd=true;
			}
			theR = (upper/step);  

			int range = up2-lp2;
			if (range > 0)
			{
				switch (mode)
				{
					case IntegrationMode.Rectangular:
						// Returns the largest of samples lp2+1 through up2.
						sum = VectorMath.MaxRange(samples,lp2+1,range);
						break;
					case IntegrationMode.Averaged:
					case IntegrationMode.Trapezoidal:
						sum=0.0;
						weights=0.0;
						// Whole intervals come first: samples lp2+2 to up2-1 at full weight and
						// the boundary samples lp2+1 and up2 at half weight, which is the
						// trapezoid sum from lp2+1 to up2.
						if (range>2) 
						{
							sum = VectorMath.Average(samples, lp2+2, range-2)*(range-2);
							weights = (double) (range-2);
						}
						if (range>1)
						{
							sum += 0.5 * samples[lp2+1];
							sum += 0.5 * samples[up2];
							weights += 1.0;
						}
						// Partial interval from theL up to sample lp2+1: temp is the linear
						// interpolation at theL, and the trapezoid over the width tweight is
						// added.
						tweight = (lp2+1-theL);
						temp = tweight * (samples[lp2] - samples[lp2+1]) + samples[lp2+1];
						sum += tweight*0.5*(temp+samples[lp2+1]);
						weights += tweight;

						// Partial interval from up2 to theR, interpolated toward up2+1 when that
						// sample exists and held flat at samples[up2] otherwise; the weights now
						// total theR-theL. For samples 0, 2, 4, 6 with step 1, lower 0.5 and upper
						// 2.5, this gives 3 + 0.75 + 2.25 = 6.0 for Trapezoidal and 6.0/2 = 3.0
						// for Averaged.
						tweight = (theR - up2);
						if (up2<tot-1) 
						{
							temp = tweight * (samples[up2+1] - samples[up2]) + samples[up2];
							temp  = (tweight*0.5*(temp+samples[up2]));
						}
						else
						{
							temp = tweight*samples[up2];
						}
						sum += temp;
						weights += tweight;
						if (mode==IntegrationMode.Averaged) sum /= weights;
						break;
					
				}
				res = sum;
			}
			else if (range == 0)				/* lRange == 0 */
			{
				// Both ends lie past the last sample, so the value is held flat and Averaged
				// returns samples[lp2]; a zero width gives 0/0, which is NaN.
				if (lp2==tot-1) 
				{
					switch (mode)
					{
						case IntegrationMode.Rectangular:
							sum = samples[lp2];
							break;
						case IntegrationMode.Averaged:
						case IntegrationMode.Trapezoidal:
							weights = (theR - theL);
							sum = weights * samples[lp2];
							tweight = (theR - theL);
							if (mode==IntegrationMode.Averaged) sum /= tweight;
							break;
					}
				}
				else
				{
					switch (mode)
					{
						case IntegrationMode.Rectangular:
							sum = samples[lp2];
							break;
						case IntegrationMode.Averaged:
						case IntegrationMode.Trapezoidal:
							sum = 0.0;
							weights = 0.0;
							// Both ends fall in the same interval, so the result is the area from
							// lp2 to theR minus the area from lp2 to theL. For samples 0 and 2
							// with step 1, lower 0.25 and upper 0.75, this gives 0.5625 - 0.0625 =
							// 0.5.
							tweight = theR - lp2;
							temp = tweight * (samples[lp2+1] - samples[lp2]) + samples[lp2];
							sum += tweight * 0.5 * (temp+samples[lp2]);              /* For first term */
							tweight = theL - lp2;
							temp = tweight * (samples[lp2+1] - samples[lp2]) + samples[lp2];
							sum -= tweight * 0.5 * (temp+samples[lp2]);              /* For hanging term */

							tweight = theR - theL;
							if (mode==IntegrationMode.Averaged) sum /= tweight;
							break;
					}
				}
				res = sum;
			}
			else if (range < 0)                /* lRange < 0 */
			{
				// The result is 0 when upper's sample index falls before lower's.
				sum = 0.0;
				res = 0;
			}
			return res;
		}
	}
}
