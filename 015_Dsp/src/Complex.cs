using System;

namespace s3
{
	/// <summary>
	/// 	Class to handle complex numbers.
	/// </summary>
	public class Complex
	{
		#region Functions
		/// <summary>
		/// 	Default Constructor
		/// </summary>
		public Complex()
		{
		}		
		
		/// <summary>
		/// 	Constructor taking the Real and Imaginary part.
		/// </summary>
		/// <param name="pofs">
		/// 	Real Part
		///	</param>
		/// <param name="poft">
		///		Imaginary Part
		///	</param>
		public Complex(double pofs, double poft)
		{
			real=pofs;
			imaginary=poft;
		}
		/// <summary>
		/// 	Function to clone a Complex number.
		/// </summary>
		/// <returns>
		///		The Cloned Complex number.
		/// </returns>
		public Complex Clone()
		{
			// This is a reference type, so assignment shares one instance. Clone gives an
			// independent copy before Set, Negate or Reset change it.
			return (new Complex(this.real,this.imaginary));
		}
		
		/// <summary>
		/// 	Function to set the Real and Imaginary part.
		/// </summary>
		/// <param name="pofs">
		/// 	The Real part.
		///	</param>
		/// <param name="poft">
		///		The Imaginary part.
		///	</param>
		public void Set(double pofs,double poft)
		{
			real=pofs;
			imaginary=poft;
		}
		
		/// <summary>
		/// 	Operator to add two Complex numbers.
		/// </summary>
		/// <param name="cA">
		/// 	Number one.
		///	</param>
		/// <param name="cB">
		///		Number two.
		///	</param>
		/// <returns>
		///		Sum of cA and cB.
		///	</returns>
		public static Complex operator +(Complex cA,Complex cB)
		{
			// Operators always allocate a new Complex and leave both operands unchanged.
			return(new Complex(cA[0]+cB[0],cA[1]+cB[1]));
		}
		
		/// <summary>
		/// 	Operator to substract two Complex numbers.
		/// </summary>
		/// <param name="cA">
		/// 	Number one.
		///	</param>
		/// <param name="cB">
		///		Number two.
		///	</param>
		/// <returns>
		///		Difference of cA and cB.
		///	</returns>
		public static Complex operator -(Complex cA,Complex cB)
		{
			return(new Complex(cA[0]-cB[0],cA[1]-cB[1]));
		}
		
		/// <summary>
		/// 	Operator to multiply two Complex numbers.
		/// </summary>
		/// <param name="cA">
		/// 	Number one.
		///	</param>
		/// <param name="cB">
		///		Number two.
		///	</param>
		/// <returns>
		///		Product of cA and cB.
		///	</returns>
		public static Complex operator *(Complex cA,Complex cB)
		{
			// (1+2i)(3+4i) = (3-8) + (6+4)i = -5+10i.
			return(new Complex(cA[0]*cB[0]-cA[1]*cB[1],cA[1]*cB[0]+cA[0]*cB[1]));
		}
		
		/// <summary>
		/// 	Operator to multiply a double with a Complex number.
		/// </summary>
		/// <param name="dFactor">
		/// 	Double.
		///	</param>
		/// <param name="cCplx">
		///		Complex number.
		///	</param>
		/// <returns>
		///		Product of dFactor and cCplx.
		///	</returns>
		public static Complex operator *(double dFactor,Complex cCplx)
		{
			return(new Complex(dFactor*cCplx[0],dFactor*cCplx[1]));
		}
		/// <summary>
		/// 	Operator to multiply a double with a Complex number.
		/// </summary>
		/// <param name="cCplx">
		///		Complex number.
		///	</param>
		/// <param name="dFactor">
		/// 	Double.
		///	</param>
		/// <returns>
		///		Product of cCplx and dFactor.
		///	</returns>
		public static Complex operator *(Complex cCplx,double dFactor)
		{
			return(new Complex(dFactor*cCplx[0],dFactor*cCplx[1]));
		}
		
		/// <summary>
		/// 	Operator to divide Complex number.
		/// </summary>
		/// <param name="cA">
		/// 	Number one.
		///	</param>
		/// <param name="cB">
		///		Number two.
		///	</param>
		/// <returns>
		///		Result of cA divided by cB.
		///	</returns>
		public static Complex operator /(Complex cA,Complex cB)
		{
			// Multiplies cA by the conjugate of cB and scales by 1/|cB|². For (1+2i)/(3+4i) that
			// is (11+2i)/25 = 0.44+0.08i. A zero cB gives infinite or NaN parts rather than an
			// exception.
			return(1/(cB[0]*cB[0]+cB[1]*cB[1])*new Complex(cA[0]*cB[0]+cA[1]*cB[1],cA[1]*cB[0]-cA[0]*cB[1]));
		}
		
		/// <summary>
		/// 	Operator to divide a double with a Complex number.
		/// </summary>
		/// <param name="dNumerator">
		/// 	Numerator.
		///	</param>
		/// <param name="cCplx">
		///		Complex denominator
		///	</param>
		/// <returns>
		///		Result of dNumerator divided by cCplx.
		///	</returns>
		public static Complex operator /(double dNumerator,Complex cCplx)
		{
			// Computes d·conj(c)/|c|². For example, 1/(2i) gives (0, -0.5).
			return(dNumerator/(cCplx[0]*cCplx[0]+cCplx[1]*cCplx[1])*new Complex(cCplx[0],-cCplx[1]));
		}
		/// <summary>
		/// 	Operator to divide a Complex number by a double value.
		/// </summary>
		/// <param name="cCplx">
		///		Complex numerator
		///	</param>
		/// <param name="dDenominator">
		/// 	Denominator.
		///	</param>
		/// <returns>
		///		Result of cCplx divided by dDenominator.
		///	</returns>
		public static Complex operator /(Complex cCplx,double dDenominator)
		{
			return(1.0/dDenominator*new Complex(cCplx[0],cCplx[1]));
		}
		
		/// <summary>
		/// 	Operator to check if two Complex numbers are equal.
		/// </summary>
		/// <param name="cA">
		/// 	Number one.
		///	</param>
		/// <param name="cB">
		///		Number two.
		///	</param>
		/// <returns>
		///		true if equal, else false.
		///	</returns>
		public static bool operator ==(Complex cA,Complex cB)
		{
			// Compares the doubles exactly, so parts that are NaN never match. Both operands are
			// read through the indexer, so a null operand, even in a null check, throws.
			return((cA[0]==cB[0])&&(cA[1]==cB[1]));
		}
		
		/// <summary>
		/// 	Operator to check if two Complex numbers are non-equal.
		/// </summary>
		/// <param name="cA">
		/// 	Number one.
		///	</param>
		/// <param name="cB">
		///		Number two.
		///	</param>
		/// <returns>
		///		true if not equal, else false.
		///	</returns>
		public static bool operator !=(Complex cA,Complex cB)
		{
			return(!(cA==cB));
		}
		
		/// <summary>
		/// 	Function to make the conjugated Complex number.
		/// </summary>
		public void Negate()
		{
			// Conjugates in place. Conjugate returns a new value instead.
			imaginary=-imaginary;
		}
		
		/// <summary>
		/// 	Function to make a conjugated Complex number from this number.
		/// </summary>
		/// <returns>
		/// 	The conjugated Complex number.
		///	</returns>
		public Complex Conjugate()
		{
			return(new Complex(real,-imaginary));
		}
		
		/// <summary>
		/// 	Function to get the magnitude of the Complex number.
		/// </summary>
		/// <returns>
		/// 	The magnitude.
		///	</returns>
		public double Magnitude
		{
			get
			{
				// The squares can overflow to infinity for parts above about 1e154.
				return(Math.Sqrt(real*real+imaginary*imaginary));
			}
		}
		
		/// <summary>
		/// 	Function to get the phase of the Complex number.
		/// </summary>
		/// <returns>
		/// 	The phase in rad.
		///	</returns>
		double ComputePhase()
		{
			// Returns a value in (-π, π]. Zero yields π/2, because it enters this branch and its
			// imaginary part is not below zero.
			if (real==0.0 )
			{
				if (imaginary<0.0) return(-Math.PI/2.0);
					return(Math.PI/2.0);
			}
			if (imaginary==0.0 )
			{
				if (real<0.0) return(Math.PI);
					return(0.0);
			}
			if (real>0.0) return(Math.Atan(imaginary/real));
			// Atan only covers (-π/2, π/2), so a negative real part is moved by π. For (-1, 1):
			// Atan(-1) = -π/4, and adding π gives 3π/4.
			if (imaginary>0.0) return(Math.PI+Math.Atan(imaginary/real));
			return(-Math.PI+Math.Atan(imaginary/real));
		}
		public double Phase
		{
			get
			{
				return(ComputePhase());
			}
		}
		
		/// <summary>
		/// 	Function to set the Complex number by magnitude and phase.
		/// </summary>
		/// <param name="pofs">
		/// 	The magnitude.
		///	</param>
		/// <param name="poft">
		///		The phase in rad.
		///	</param>
		public void SetPolar(double pofs,double poft)
		{
			// A negative magnitude turns the result by π.
			real=pofs*Math.Cos(poft);
			imaginary=pofs*Math.Sin(poft);
		}
		
		/// <summary>
		/// 	Function to get the logarithmic magnitude.
		/// </summary>
		/// <returns>
		/// 	The magnitude in dB.
		///	</returns>
		public double Decibels
		{
			get
			{
				// 10·log10(|z|²) equals 20·log10(|z|) without the square root. For 3+4i:
				// 10·log10(25) ≈ 13.98 dB. Zero gives negative infinity.
				return(10*Math.Log10(real*real+imaginary*imaginary));
			}
		}
		
		/// <summary>
		/// 	Function to set the Complex number by logarithmic magnitude and phase.
		/// </summary>
		/// <param name="pofs">
		/// 	The magnitude in dB.
		///	</param>
		/// <param name="poft">
		///		The phase in rad.
		///	</param>
		public void SetDecibels(double pofs,double poft)
		{
			// Inverse of Decibels, so 20 dB becomes a magnitude of 10.
			SetPolar(Math.Pow(10,pofs/20.0),poft);
		}
		
		
		/// <summary>
		/// 	Function to set the Complex number to zero.
		/// </summary>
		public void Reset()
		{
			real=0;
			imaginary=0;
		}
		
		#endregion
		
		#region Fields
		double real;
		double imaginary;
		
		#endregion
		
		#region Properties
		
		public double Real
		{
			get
			{
				return(real);
			}
			set
			{
				real=value;
			}
		}
		public double Imaginary
		{
			get
			{
				return(imaginary);
			}
			set
			{
				imaginary=value;
			}
		}
		/// <summary>
		/// 	Indexer to read or write the Complex number as a two element array where the 0th element is the Real number and the 1st the Imaginary number.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Item")]
		public double this[int iIndex]
		{
			set
			{
				// Any index other than 0 addresses the imaginary part; there is no range check.
				if(iIndex==0)real=value;
				else imaginary=value;
			}
			get
			{
				if(iIndex==0)return(real);
				else return(imaginary);
			}
		}
		#endregion
	}
}
