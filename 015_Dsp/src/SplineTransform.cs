/*
 * Evaluates baseValue raised to exponentScale times the spline value at the scaled frequency,
 * first taking the logarithm in base logBase when logBase is nonzero. With base 10, exponent 0.1
 * and a spline value of 20, the result is 10² = 100. Transform handles an array by running a copy
 * through FourierFacade with the factors frequencyScale, 1/ln(logBase) and
 * exponentScale·ln(baseValue), then evaluating the spline with EvaluateAt, which needs ascending
 * positions.
 */
namespace s3
{

using System;

public class SplineTransform:IScalarFunction, IVectorTransform
{
	private readonly CubicSpline spline;
	private readonly double baseValue;
	private readonly double exponentScale;
	private readonly double frequencyScale;
	private readonly double logBase;
	
	private SplineTransform()
	{
	}
	
	public SplineTransform(CubicSpline curve,double power,double exponent,double scale,double logarithmBase)
	{
		baseValue=(double) (power);
		spline=curve;
		exponentScale=(double) (exponent);
		frequencyScale=(double) (scale);
		logBase=(double) (logarithmBase);
	}
	
	//get single result for one specific frequency
	public double Evaluate(double frequency)
	{
		frequency*=frequencyScale;
		if(logBase!=0.0)
		{
			frequency=System.Math.Log(frequency,logBase);
		}
		return (double) (System.Math.Pow(baseValue,spline.Evaluate(frequency)*exponentScale));
	}
	
	//get results for all given frequencies
	public double[] Transform(double[] frequencies)
	{
		double[] scaled=new double[frequencies.Length];
		frequencies.CopyTo(scaled,0);
		FourierFacade.Transform(frequencyScale,scaled);
		if(logBase!=0.0)
		{
			FourierFacade.InverseTransform(scaled);
			// 1/ln(b) is the factor that turns a natural logarithm into a base-b logarithm.
			FourierFacade.Transform(1.0/System.Math.Log(logBase),scaled); // calculate log(w)
		}
		double[] values=new double[frequencies.Length];
		spline.EvaluateAt(scaled,ref values);
		FourierFacade.Transform(exponentScale*System.Math.Log(baseValue),values); //e^(log(P)*val)
		FourierFacade.Transform(values);
		return values;
	}
	
	//just a little debugging/testing function for the spline transform
	public static void RunFirstExample()
	{
		double[] frequencies={0.9, 1.6, 2.3, 2.9, 3.9, 4.2}; //f Hz
		double[] levels={2.1, 3.6, 6.3, 4.4, 7.7, 8.9}; //TL dB
		CubicSpline spline=new CubicSpline(frequencies.Length,ref frequencies,ref levels,1.0,-1.0,-1e+009,1e+009);
		double step=0.00001; //integration step
		double min=0.6; //min  0.6
		double max=4.6; // max 4.6
		int stepCount=(int) ((max-min)/step)+1;
		double[] samples=new double[stepCount];
		spline.EvaluateGrid(ref samples,min,step,stepCount);
		SplineTransform transform=new SplineTransform(spline,10.0,0.1,1.0,0.0);
		int bandCount=12;
		double bandWidth=(max-min)/(double) (bandCount);
		double[] summed=new double[bandCount];
		for(int i=0; i<stepCount; i++)
		{
			int band=(int) (System.Math.Floor((double) (i)*step/bandWidth));
			// A sample at or past the top edge would give index bandCount, so it is counted in the
			// last band.
			if(band>=bandCount)
			{
				band=bandCount-1;
			}
			summed[band]=summed[band]+transform.Evaluate(min+(double) (i)*step)*step/bandWidth;
		}
		double[] edges=new double[bandCount+1];
		for(int k=0; k<=bandCount; k++)
		{
			edges[k]=min+(double) (k)*bandWidth;
		}
		double[] means=new double[bandCount];
		PiecewiseIntegrator.IntegrateMeans(transform,frequencies,edges,means);
		for(int b=0; b<bandCount; b++)
		{
			summed[b]=10.0*System.Math.Log10(summed[b]);
			means[b]=10.0*System.Math.Log10(means[b]);
		}
	}
	
	/// <summary>
	/// Frequency scale 0.001 with log base 2 takes a frequency in Hz to log2(f/1000). The band
	/// edges are 1000·2^(0.6 + k/3), so the first edge, about 1516 Hz, maps back to 0.6.
	/// </summary>
	public static void RunSecondExample()
	{
		double[] frequencies={0.9, 1.6, 2.3, 2.9, 3.9, 4.2}; //f Hz
		double[] levels={2.1, 3.6, 6.3, 4.4, 7.7, 8.9}; //TL dB
		CubicSpline spline=new CubicSpline(frequencies.Length,ref frequencies,ref levels,1.0,-1.0,-1e+009,1e+009);
		double min=0.6;
		double max=4.6;
		SplineTransform transform=new SplineTransform(spline,10.0,0.1,0.001,2.0);
		int bandCount=12;
		double bandWidth=(max-min)/(double) (bandCount);
		double[] edges=new double[bandCount+1];
		for(int k=0; k<=bandCount; k++)
		{
			edges[k]=1000.0*System.Math.Pow(2.0,min+(double) (k)*bandWidth);
		}
		double[] intervals=new double[bandCount];
		PiecewiseIntegrator.IntegrateIntervals(transform,frequencies,edges,intervals);
		double[] means=new double[bandCount];
		PiecewiseIntegrator.IntegrateMeans(transform,frequencies,edges,means);
		for(int b=0; b<bandCount; b++)
		{
			intervals[b]=10.0*System.Math.Log10(intervals[b]);
			means[b]=10.0*System.Math.Log10(means[b]);
		}
	}

}
}
