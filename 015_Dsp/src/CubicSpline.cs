/*
 * Builds a cubic spline through the given knots and evaluates, integrates and interval-averages
 * it, extending it as a straight line beyond the first and last knot and clamping every evaluated
 * value and mean to [minValue, maxValue]. The constructor solves for the knot second derivatives
 * once, and the evaluation methods reuse them. EvaluateGrid, EvaluateAt and Integrate keep a
 * segment index that only moves forward, so their positions must ascend, while Evaluate bisects
 * for each call. Integrate lazily fills the per-knot constants in segmentIntegrals, counted by
 * cachedSegments, and keeps them across calls.
 */
namespace s3
{
using System;

public class CubicSpline
{
	/// <summary>
	/// Second derivative of the spline at each knot; it holds elimination factors until the
	/// back-substitution in Initialize overwrites them.
	/// </summary>
	private double[] secondDerivatives;
	/// <summary>
	/// A value above 9.9E+29 requests a natural end with zero second derivative; Initialize then
	/// replaces it with the spline's real slope at that end, so the linear extension joins without
	/// a kink.
	/// </summary>
	private double startSlope;
	private double endSlope;
	private double minValue;
	private double maxValue;
	private double[] xs;
	private double[] ys;
	private int count;
	/// <summary>
	/// Entry i is the constant that joins the antiderivative piece left of knot i to the piece
	/// right of it; cachedSegments tells how many leading entries are already filled.
	/// </summary>
	private double[] segmentIntegrals;
	private int cachedSegments;
	
	public CubicSpline(int pointCount,ref double[] x,ref double[] y,double firstSlope,double lastSlope,double lowerLimit,double upperLimit)
	{
		this.Initialize(pointCount,ref x,ref y,firstSlope,lastSlope,lowerLimit,upperLimit);
	}
	
	/// <summary>
	/// Knots must be strictly increasing with at least two of them, since differences of
	/// neighbouring xs divide throughout; the x and y arrays are kept by reference, not copied.
	/// </summary>
	private void Initialize(int pointCount,ref double[] x,ref double[] y,double firstSlope,double lastSlope,double lowerLimit,double upperLimit)
	{
		count=pointCount;
		xs=x;
		ys=y;
		minValue=lowerLimit;
		maxValue=upperLimit;
		startSlope=firstSlope;
		endSlope=lastSlope;
		secondDerivatives=new double[count];
		double sig, p, qn, un;
		double[] u=new double[count];
		if(startSlope>9.9E+29)
		{
			secondDerivatives[0]=0.0;
			u[0]=0.0;
		}
		else
		{
			secondDerivatives[0]=-0.5;
			// Clamped start: this row forces the first derivative at xs[0] to equal startSlope.
			u[0]=3.0/(xs[1]-xs[0])*((ys[1]-ys[0])/(xs[1]-xs[0])-startSlope);
		}
		// Forward sweep of the tridiagonal system: sig is the left interval's share of the
		// two-interval span, and u carries the eliminated right-hand side.
		for(int i=1; i<count-1; i++)
		{
			sig=(xs[i]-xs[i-1])/(xs[i+1]-xs[i-1]);
			p=sig*secondDerivatives[i-1]+2.0;
			secondDerivatives[i]=(sig-1.0)/p;
			u[i]=(ys[i+1]-ys[i])/(xs[i+1]-xs[i])-(ys[i]-ys[i-1])/(xs[i]-xs[i-1]);
			u[i]=(6.0*u[i]/(xs[i+1]-xs[i-1])-sig*u[i-1])/p;
		}
		if(endSlope>9.9E+29)
		{
			qn=0.0;
			un=0.0;
		}
		else
		{
			qn=0.5;
			un=3.0/(xs[count-1]-xs[count-2])*(endSlope-(ys[count-1]-ys[count-2])/(xs[count-1]-xs[count-2]));
		}
		// The last row combines the end condition (qn, un) with the final eliminated row.
		secondDerivatives[count-1]=(un-qn*u[count-2])/(qn*secondDerivatives[count-2]+1.0);
		// Back-substitution turns the stored factors into the actual second derivatives, from the
		// last knot to the first.
		for(int k=count-2; k>=0; k--)
		{
			secondDerivatives[k]=secondDerivatives[k]*secondDerivatives[k+1]+u[k];
		}
		if(startSlope>9.9E+29)
		{
			// Derivative of the first cubic piece at xs[0]: the chord slope minus h(2·y''0 +
			// y''1)/6.
			startSlope=(ys[1]-ys[0])/(xs[1]-xs[0])-(xs[1]-xs[0])*(2.0*secondDerivatives[0]+secondDerivatives[1])/6.0;
		}
		if(endSlope>9.9E+29)
		{
			endSlope=(ys[count-1]-ys[count-2])/(xs[count-1]-xs[count-2])+(xs[count-1]-xs[count-2])*(secondDerivatives[count-2]+2.0*secondDerivatives[count-1])/6.0;
		}
	}
	
	// incremental interpolation
	public void EvaluateGrid(ref double[] values,double start,double step,int pointCount)
	{
		if(count==0)
		{
			return;
		}
		int index=0;
		double x=start;
		double value;
		// Points left of the first knot follow the line through (xs[0], ys[0]) with startSlope.
		while(x<xs[0] && index<pointCount)
		{
			value=ys[0]-(xs[0]-x)*startSlope;
			if(value<minValue)
			{
				values[index]=minValue;
			}
			else if(value>maxValue)
			{
				values[index]=maxValue;
			}
			else
			{
				values[index]=value;
			}
			x+=step;
			index++;
		}
		if(index>=pointCount)
		{
			return;
		}
		int segment=0;
		// Skips segments whose right knot lies below x; an x exactly on a knot stays in the
		// segment that ends there.
		while(segment+1<count && xs[segment+1]<x)
		{
			segment++;
		}
		while(segment+1<count && index<pointCount)
		{
			double lowWeight, highWeight;
			double h=xs[segment+1]-xs[segment];
			// A and B are the linear weights of the two knots and sum to 1. At the midpoint, A = B
			// = 0.5, A³ − A = −0.375, so the value is the mean of the two ys minus (y''i +
			// y''i+1)·h²/16.
			lowWeight=(xs[segment+1]-x)/h;
			highWeight=(x-xs[segment])/h;
			value=lowWeight*ys[segment]+highWeight*ys[segment+1]+((lowWeight*lowWeight*lowWeight-lowWeight)*secondDerivatives[segment]+(highWeight*highWeight*highWeight-highWeight)*secondDerivatives[segment+1])*(h*h)/6.0;
			if(value<minValue)
			{
				values[index]=minValue;
			}
			else if(value>maxValue)
			{
				values[index]=maxValue;
			}
			else
			{
				values[index]=value;
			}
			x+=step;
			while(segment+1<count && xs[segment+1]<x)
			{
				segment++;
			}
			index++;
		}
		if(index>=pointCount)
		{
			return;
		}
		// The middle loop ends once x passes the last knot, so the remaining points use the
		// right-hand linear extension.
		while(index<pointCount)
		{
			value=ys[count-1]+(x-xs[count-1])*endSlope;
			if(value<minValue)
			{
				values[index]=minValue;
			}
			else if(value>maxValue)
			{
				values[index]=maxValue;
			}
			else
			{
				values[index]=value;
			}
			x+=step;
			index++;
		}
	}
	
	// interpolate only for specified points
	public void EvaluateAt(double[] positions,ref double[] values)
	{
		if(count==0)
		{
			return;
		}
		int index=0;
		// The first position is read before any length check, so positions must hold at least one
		// entry.
		double x=positions[0];
		double value;
		while(x<xs[0] && index<positions.Length)
		{
			value=ys[0]-(xs[0]-x)*startSlope;
			if(value<minValue)
			{
				values[index]=minValue;
			}
			else if(value>maxValue)
			{
				values[index]=maxValue;
			}
			else
			{
				values[index]=value;
			}
			index++;
			if(index<positions.Length)
			{
				x=positions[index];
			}
		}
		if(index>=positions.Length)
		{
			return;
		}
		int segment=0;
		while(segment+1<count && xs[segment+1]<x)
		{
			segment++;
		}
		while(segment+1<count && index<positions.Length)
		{
			double lowWeight, highWeight;
			double h=xs[segment+1]-xs[segment];
			lowWeight=(xs[segment+1]-x)/h;
			highWeight=(x-xs[segment])/h;
			value=lowWeight*ys[segment]+highWeight*ys[segment+1]+((lowWeight*lowWeight*lowWeight-lowWeight)*secondDerivatives[segment]+(highWeight*highWeight*highWeight-highWeight)*secondDerivatives[segment+1])*(h*h)/6.0;
			if(value<minValue)
			{
				values[index]=minValue;
			}
			else if(value>maxValue)
			{
				values[index]=maxValue;
			}
			else
			{
				values[index]=value;
			}
			index++;
			// Stops before reading past the end of positions.
			if(index>=positions.Length)
			{
				break;
			}
			x=positions[index];
			while(segment+1<count && xs[segment+1]<x)
			{
				segment++;
			}
		}
		if(index>=positions.Length)
		{
			return;
		}
		while(index<positions.Length)
		{
			value=ys[count-1]+(x-xs[count-1])*endSlope;
			if(value<minValue)
			{
				values[index]=minValue;
			}
			else if(value>maxValue)
			{
				values[index]=maxValue;
			}
			else
			{
				values[index]=value;
			}
			index++;
			if(index<positions.Length)
			{
				x=positions[index];
			}
		}
	}
	
	// get interpolated value for given position
	public double Evaluate(double x)
	{
		// An empty spline returns 0 without clamping.
		if(count<1)
		{
			return 0.0;
		}
		double value;
		if(x<xs[0])
		{
			value=ys[0]-(xs[0]-x)*startSlope;
			if(value<minValue)
			{
				return minValue;
			}
			else
			{
				if(value>maxValue)
				{
					return maxValue;
				}
				return value;
			}
		}
		else
		{
			if(x>xs[count-1])
			{
				value=ys[count-1]+(x-xs[count-1])*endSlope;
				if(value<minValue)
				{
					return minValue;
				}
				else
				{
					if(value>maxValue)
					{
						return maxValue;
					}
					return value;
				}
			}
		}
		double lowWeight, h, highWeight;
		// low and high are 1-based knot numbers, and the loop ends with them adjacent around x.
		// For count = 4 and x between xs[1] and xs[2]: mid = 3 and xs[2] > x gives high = 3; then
		// mid = 2 gives low = 2, which picks segment xs[1]..xs[2].
		int low=1;
		int high=count;
		while(high-low>1)
		{
			int mid=high+low;
			if((mid&1)!=0)
			{
				mid=(mid+1)/2;
			}
			else
			{
				mid=mid/2;
			}
			if(xs[mid-1]>x)
			{
				high=mid;
			}
			else
			{
				low=mid;
			}
		}
		h=xs[high-1]-xs[low-1];
		lowWeight=(xs[high-1]-x)/h;
		highWeight=(x-xs[low-1])/h;
		value=lowWeight*ys[low-1]+highWeight*ys[high-1]+((lowWeight*lowWeight*lowWeight-lowWeight)*secondDerivatives[low-1]+(highWeight*highWeight*highWeight-highWeight)*secondDerivatives[high-1])*(h*h)/6.0;
		if(value<minValue)
		{
			return minValue;
		}
		if(value>maxValue)
		{
			return maxValue;
		}
		return value;
	}
	
	// helper functions for incremental integration
	private double IntegralBelow(double x)
	{
		return (double) (x*(ys[0]-(xs[0]-0.5*x)*startSlope));
	}
	
	/// <summary>
	/// Antiderivative of the cubic on the given segment, evaluated at x; every term is multiplied
	/// by x, so it is zero at 0.
	/// </summary>
	private double SegmentIntegral(int segment,double x)
	{
		double h=xs[segment+1]-xs[segment];
		double x1=(double) (x);
		double x2=(double) (x1*x);
		double x3=(double) (x2*x);
		double result=(ys[segment]-h*h*secondDerivatives[segment]/6.0)*(xs[segment+1]-0.5*x1)/h;
		result+=secondDerivatives[segment]/(6.0*h)*(xs[segment+1]*xs[segment+1]*xs[segment+1]-1.5*xs[segment+1]*xs[segment+1]*x1+xs[segment+1]*x2-0.25*x3);
		result-=(ys[segment+1]-h*h*secondDerivatives[segment+1]/6.0)*(xs[segment]-0.5*x1)/h;
		result-=secondDerivatives[segment+1]/(6.0*h)*(xs[segment]*xs[segment]*xs[segment]-1.5*xs[segment]*xs[segment]*x1+xs[segment]*x2-0.25*x3);
		result*=x1;
		return result;
	}
	
	/// <summary>
	/// Antiderivative of the right linear extension, also zero at 0.
	/// </summary>
	private double IntegralAbove(double x)
	{
		return (double) (x*(ys[count-1]+(0.5*x-xs[count-1])*endSlope));
	}
	
	/// <summary>
	/// Adds the join constants of knots 0..segment, filling any missing ones in order. Adding this
	/// sum to the current piece's antiderivative yields the integral of the extended spline from 0
	/// to x, continuous across the knots.
	/// </summary>
	private double CumulativeIntegral(int segment)
	{
		double sum=0.0;
		for(int i=0; i<=segment; i++)
		{
			if(i>=cachedSegments)
			{
				if(i==0)
				{
					segmentIntegrals[i]=IntegralBelow(xs[i])-this.SegmentIntegral(i,xs[i]);
				}
				else
				{
					if(i<count-1)
					{
						segmentIntegrals[i]=this.SegmentIntegral(i-1,xs[i])-this.SegmentIntegral(i,xs[i]);
					}
					else
					{
						segmentIntegrals[i]=this.SegmentIntegral(i-1,xs[i])-IntegralAbove(xs[i]);
					}
				}
				cachedSegments=i+1;
			}
			sum+=segmentIntegrals[i];
		}
		return sum;
	}
	
	// incremental integration
	public void Integrate(double[] positions,ref double[] integrals)
	{
		if(count==0)
		{
			return;
		}
		if(cachedSegments==0)
		{
			// The cache is allocated only while empty, so the constants stay valid across calls
			// because the knots do not change.
			segmentIntegrals=new double[count+1];
		}
		int index=0;
		double x=positions[index];
		while(x<xs[0] && index<positions.Length)
		{
			integrals[index]=IntegralBelow(x);
			index++;
			if(index<positions.Length)
			{
				x=positions[index];
			}
		}
		if(index>=positions.Length)
		{
			return;
		}
		int segment=0;
		while(segment+1<count && xs[segment+1]<x)
		{
			segment++;
		}
		while(segment+1<count && index<positions.Length)
		{
			// Integrals are returned unclamped, unlike evaluated values.
			integrals[index]=this.SegmentIntegral(segment,x)+this.CumulativeIntegral(segment);
			index++;
			if(index>=positions.Length)
			{
				break;
			}
			x=positions[index];
			while(segment+1<count && xs[segment+1]<x)
			{
				segment++;
			}
		}
		if(index>=positions.Length)
		{
			return;
		}
		while(index<positions.Length)
		{
			integrals[index]=IntegralAbove(x)+this.CumulativeIntegral(count-1);
			index++;
			if(index<positions.Length)
			{
				x=positions[index];
			}
		}
	}
	
	// mean value between array points (derivative of the integral)
	public void Derivative(double[] positions,ref double[] values)
	{
		// Needs exactly one more position than values; otherwise values stays untouched.
		if(positions.Length!=values.Length+1)
		{
			return;
		}
		double[] integrals=new double[positions.Length];
		Integrate(positions,ref integrals);
		for(int i=0; i<values.Length; i++)
		{
			// Mean over [positions[i], positions[i+1]] from the integral difference. Positions {0,
			// 1, 3} give means over [0, 1] and [1, 3].
			double value=(integrals[i+1]-integrals[i])/(positions[i+1]-positions[i]);
			if(value<minValue)
			{
				values[i]=minValue;
			}
			else if(value>maxValue)
			{
				values[i]=maxValue;
			}
			else
			{
				values[i]=value;
			}
		}
	}
	
	// self test
	public static void RunSelfTest()
	{
		double[] x=new double[23];
		double[] y=new double[23];
		System.Random random=new System.Random();
		for(int i=0; i<23; i++)
		{
			x[i]=(double) (i);
			y[i]=(double) ((double) (i)*random.Next());
		}
		double[] values=new double[100];
		CubicSpline spline=new CubicSpline(23,ref x,ref y,0.0,0.0,0.0,1e+030);
		int k=0;
		while(k<100)
		{
			values[k]=spline.Evaluate(0.3*(double) (k));
			k++;
		}
		CubicSpline gridSpline=new CubicSpline(23,ref x,ref y,0.0,0.0,0.0,1e+030);
		gridSpline.EvaluateGrid(ref values,0.0,0.3,100);
	}

}
}
