/*
 * Least-squares straight-line fit y = intercept + slope·x, weighted by 1/sigma² when useWeights is
 * nonzero, computed from x offsets t from the (weighted) mean. For x = {0, 1, 2}, y = {1, 3, 5}
 * unweighted: t = {−1, 0, 1}, Σt² = 2, Σt·y = 4, so slope 2 and intercept (9 − 3·2)/3 = 1.
 */
namespace s3
{

using System;

public class LinearRegression
{
	public static void FitLine(double[] x,double[] y,int count,double[] sigma,int useWeights,out double intercept,out double slope,out double interceptError,out double slopeError,out double chiSquare,out double quality)
	{
		int i;
		double weight, t, xMean;
		double sumX=0.0;
		double sumY=0.0;
		double sumT2=0.0;
		slope=0.0;
		double sumWeights;
		if(useWeights!=0)
		{
			sumWeights=0.0;
			i=0;
			while(i<count)
			{
				weight=1.0/(sigma[i]*sigma[i]);
				sumWeights=sumWeights+weight;
				sumX=sumX+x[i]*weight;
				sumY=sumY+y[i]*weight;
				i++;
			}
		}
		else
		{
			i=0;
			while(i<count)
			{
				sumX=sumX+x[i];
				sumY=sumY+y[i];
				i++;
			}
			sumWeights=(double) (count);
		}
		xMean=sumX/sumWeights;
		if(useWeights!=0)
		{
			i=0;
			while(i<count)
			{
				t=(x[i]-xMean)/sigma[i];
				sumT2=sumT2+t*t;
				slope=slope+t*y[i]/sigma[i];
				i++;
			}
		}
		else
		{
			i=0;
			while(i<count)
			{
				t=x[i]-xMean;
				sumT2=sumT2+t*t;
				slope=slope+t*y[i];
				i++;
			}
		}
		slope=slope/sumT2;
		intercept=(sumY-sumX*slope)/sumWeights;
		// Standard errors from the fit geometry; without weights they are scaled below by the
		// residual spread.
		interceptError=System.Math.Sqrt((1.0+sumX*sumX/(sumWeights*sumT2))/sumWeights);
		slopeError=System.Math.Sqrt(1.0/sumT2);
		chiSquare=0.0;
		quality=1.0;
		if(useWeights==0)
		{
			i=0;
			while(i<count)
			{
				chiSquare=chiSquare+(y[i]-intercept-slope*x[i])*(y[i]-intercept-slope*x[i]);
				i++;
			}
			// Residual standard deviation with two degrees of freedom removed; it needs count > 2.
			double sigmaData=System.Math.Sqrt(chiSquare/(count-2));
			interceptError=interceptError*sigmaData;
			slopeError=slopeError*sigmaData;
		}
		else
		{
			i=0;
			while(i<count)
			{
				chiSquare=chiSquare+(y[i]-intercept-slope*x[i])/sigma[i]*((y[i]-intercept-slope*x[i])/sigma[i]);
				i++;
			}
			// In the weighted case quality is set to 0 whenever count > 2; otherwise it keeps 1.
			if(count>2)
			{
				quality=0.0;
			}
		}
	}

}
}
