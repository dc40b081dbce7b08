/*
 * Integrates scalar functions over intervals by weighted sums at fixed points. Each ISpectrumData
 * rule holds points (Frequencies) on [0,1] and weights (Amplitudes) that sum to 1. A weighted sum
 * of function values at the mapped points is therefore the mean over the interval, and multiplying
 * by the width gives the integral. Integrator applies any such rule to one interval.
 * PiecewiseIntegrator cuts intervals at given break points and applies the 3-point table from
 * QuadratureRules to each piece, so no break falls inside a piece. IntegrateTransformed gathers
 * the points of many intervals into one IVectorTransform call and then folds the values back per
 * interval.
 */
using System;

namespace s3
{
	public class Integrator
	{
		private readonly IScalarFunction integrand;

		private readonly ISpectrumData quadrature;

		/// <summary>
		/// Both the function and the rule are required; if either is null the constructor throws.
		/// </summary>
		public Integrator(IScalarFunction function, ISpectrumData rule)
		{
			if(function==null||rule==null)
			{
				throw new System.ArgumentNullException();
			}
			integrand=function;
			quadrature=rule;
		}

		/// <summary>
		/// from equal to to is allowed and gives 0; from greater than to throws.
		/// </summary>
		public double Integrate(double from,double to)
		{
			if(from>to)
			{
				throw new System.ArgumentException();
			}
			return Sum(from,to)*(to-from);
		}

		/// <summary>
		/// Returns the weighted sum without the width factor; with weights summing to 1, that is
		/// the mean of the function over the interval.
		/// </summary>
		public double ScaledSum(double from,double to)
		{
			if(from>to)
			{
				throw new System.ArgumentException();
			}
			return Sum(from,to);
		}

		/// <summary>
		/// Maps each rule point p to from+width*p. With the 3-point table on [0,2] and f(x)=x, the
		/// points are about 0.225, 1 and 1.775. The weighted sum is 1, the mean of x there, so
		/// Integrate returns 2.
		/// </summary>
		private double Sum(double from,double to)
		{
			double width=to-from;
			double sum=0;
			for(int i=0;i<quadrature.Count;i++)
			{
				sum+=quadrature.Amplitudes[i]*integrand.Evaluate(from+width*quadrature.Frequencies[i]);
			}
			return sum;
		}
	}

	public class PiecewiseIntegrator
	{
		/// <summary>
		/// Integral of one piece: the weighted mean from SegmentSum times the piece width.
		/// </summary>
		private static double IntegrateSegment(IScalarFunction function,double from,double to,int order)
		{
			return SegmentSum(function,from,to,order)*(to-from);
		}

		/// <summary>
		/// Only orders 3, 4, 5, 6 and 8 have tables; any other order matches no case and yields 0.
		/// Average always passes 3 through IntegrateSegment.
		/// </summary>
		private static double SegmentSum(IScalarFunction function,double from,double to,int order)
		{
			double width=to-from;
			double sum=0;
			switch(order)
			{
				case 3:
					sum+=QuadratureRules.Gauss3Weights[0]*function.Evaluate(from+width*QuadratureRules.Gauss3Nodes[0]);
					sum+=QuadratureRules.Gauss3Weights[1]*function.Evaluate(from+width*QuadratureRules.Gauss3Nodes[1]);
					sum+=QuadratureRules.Gauss3Weights[2]*function.Evaluate(from+width*QuadratureRules.Gauss3Nodes[2]);
					break;
				case 4:
					for(int i=0;i<QuadratureRules.Gauss4Nodes.Length;i++)
					{
						sum+=QuadratureRules.Gauss4Weights[i]*function.Evaluate(from+width*QuadratureRules.Gauss4Nodes[i]);
					}
					break;
				case 5:
					for(int i=0;i<QuadratureRules.Gauss5Nodes.Length;i++)
					{
						sum+=QuadratureRules.Gauss5Weights[i]*function.Evaluate(from+width*QuadratureRules.Gauss5Nodes[i]);
					}
					break;
				case 6:
					for(int i=0;i<QuadratureRules.Gauss6Nodes.Length;i++)
					{
						sum+=QuadratureRules.Gauss6Weights[i]*function.Evaluate(from+width*QuadratureRules.Gauss6Nodes[i]);
					}
					break;
				case 8:
					for(int i=0;i<QuadratureRules.Gauss8Nodes.Length;i++)
					{
						sum+=QuadratureRules.Gauss8Weights[i]*function.Evaluate(from+width*QuadratureRules.Gauss8Nodes[i]);
					}
					break;
			}
			return sum;
		}

		/// <summary>
		/// results.Length sets the number of intervals, so bounds needs one more entry than
		/// results. Interval i runs from bounds[i] to bounds[i+1] and receives its mean, not its
		/// integral.
		/// </summary>
		public static void IntegrateIntervals(IScalarFunction function,double[] breaks,double[] bounds,double[] results)
		{
			for(int i=0;i<results.Length;i++)
			{
				results[i]=Average(function,breaks,bounds[i],bounds[i+1]);
			}
		}

		/// <summary>
		/// Expects breaks sorted ascending with at least one entry. Breaks equal to from or to are
		/// not used, which avoids zero-width pieces. With breaks {1,2,3}, from 0.5 and to 2.5,
		/// first is 0 and last is 1. The pieces are [0.5,1], [2,2.5] and [1,2], and their total is
		/// divided by 2. from equal to to gives 0/0, which is NaN.
		/// </summary>
		public static double Average(IScalarFunction function,double[] breaks,double from,double to)
		{
			int order=3;
			int first=-1;
			int last=-1;
			double total=0;
			// The interval lies wholly outside the breaks, so one piece is enough.
			if(from>=breaks[breaks.Length-1]||to<=breaks[0])
			{
				total=IntegrateSegment(function,from,to,order);
			}
			else
			{
				for(int i=0;i<breaks.Length;i++)
				{
					if(breaks[i]>from)
					{
						first=i;
						break;
					}
				}
				for(int i=breaks.Length-1;i>=0;i--)
				{
					if(breaks[i]<to)
					{
						last=i;
						break;
					}
				}
				// No break lies strictly inside the interval. For example, from 1.2 to 1.8 with
				// the breaks above gives first 1 and last 0.
				if(last<first)
				{
					total=IntegrateSegment(function,from,to,order);
				}
				else
				{
					total=IntegrateSegment(function,from,breaks[first],order);
					total+=IntegrateSegment(function,breaks[last],to,order);
					if(last>first)
					{
						for(int i=first;i<last;i++)
						{
							total+=IntegrateSegment(function,breaks[i],breaks[i+1],order);
						}
					}
				}
			}
			return total/(to-from);
		}

		/// <summary>
		/// Adds each interval's integral, or with sums false its mean, into results, so results
		/// must start at zero for a plain answer. bounds and breaks are both expected ascending.
		/// The first pass lays out order points per piece in points, records each piece's right end
		/// in edges, and records each interval's piece count in pieces. One Transform call then
		/// evaluates all the points, and the second pass walks the values in the same order.
		/// Transform must return one value per point, in that order.
		/// </summary>
		private static void IntegrateTransformed(IVectorTransform transform,double[] breaks,double[] bounds,bool sums,double[] results)
		{
			int order=3;
			double start=bounds[0];
			double end=bounds[bounds.Length-1];
			int segmentCount=0;
			int next=-1;
			int last=-1;
			if(start>=breaks[breaks.Length-1]||end<=breaks[0])
			{
				segmentCount=bounds.Length-1;
			}
			else
			{
				for(int i=0;i<breaks.Length;i++)
				{
					if(breaks[i]>start)
					{
						next=i;
						break;
					}
				}
				for(int i=breaks.Length-1;i>=0;i--)
				{
					if(breaks[i]<end)
					{
						last=i;
						break;
					}
				}
				if(last<next)
				{
					segmentCount=1;
				}
				else
				{
					segmentCount=2+last-next;
				}
				// Each interior break adds one piece to the one-per-interval base. With bounds
				// {0,1,2} and breaks {0.5,1.5}, next is 0 and last is 1, so 2+1-0 gives 3. Then
				// 3-1+2 gives 4 pieces: [0,0.5], [0.5,1], [1,1.5] and [1.5,2].
				segmentCount=segmentCount-1+bounds.Length-1;
			}
			double[] points=new double[segmentCount*order];
			int[] pieces=new int[bounds.Length-1];
			double[] edges=new double[segmentCount+1];
			int index=0;
			edges[0]=bounds[0];
			for(int i=0;i<bounds.Length-1;i++)
			{
				// No break remains before this interval's right end, so the interval is one piece.
				// next==-1 marks the case where the whole range lies outside the breaks.
				if(next==-1 || next>=breaks.Length || bounds[i+1]<=breaks[next])
				{
					for(int k=0;k<order;k++)
					{
						points[index]=bounds[i]+QuadratureRules.Gauss3Nodes[k]*(bounds[i+1]-bounds[i]);
						index++;
					}
					// After each piece, index is a multiple of order, so index/order is the number
					// of pieces so far and this slot holds the piece's right end; edges[0] is the
					// left end of the first piece.
					edges[index/order]=bounds[i+1];
					pieces[i]+=1;
					continue;
				}
				for(int k=0;k<order;k++)
				{
					points[index]=bounds[i]+QuadratureRules.Gauss3Nodes[k]*(breaks[next]-bounds[i]);
					index++;
				}
				edges[index/order]=breaks[next];
				pieces[i]++;
				// Each break strictly inside the interval closes one piece and starts the next.
				while(next+1<breaks.Length && breaks[next+1]<bounds[i+1])
				{
					for(int k=0;k<order;k++)
					{
						points[index]=breaks[next]+QuadratureRules.Gauss3Nodes[k]*(breaks[next+1]-breaks[next]);
						index++;
					}
					edges[index/order]=breaks[next+1];
					pieces[i]+=1;
					next++;
				}
				for(int k=0;k<order;k++)
				{
					points[index]=breaks[next]+QuadratureRules.Gauss3Nodes[k]*(bounds[i+1]-breaks[next]);
					index++;
				}
				edges[index/order]=bounds[i+1];
				pieces[i]++;
				// Moves past the break that started the last piece, ready for the next interval.
				next++;
			}
			double[] values=transform.Transform(points);
			index=0;
			for(int i=0;i<bounds.Length-1;i++)
			{
				for(int p=0;p<pieces[i];p++)
				{
					double sum=0;
					for(int k=0;k<order;k++)
					{
						sum+=QuadratureRules.Gauss3Weights[k]*values[index];
						index++;
					}
					// A piece's width is its right end minus the previous piece's right end; both
					// come from index, as in the first pass.
					results[i]+=sum*(edges[index/order]-edges[(index-order)/order]);
				}
				// The mean is the interval total divided by the interval's own width, taken after
				// all its pieces are added.
				if(!sums)
				{
					results[i]/=(bounds[i+1]-bounds[i]);
				}
			}
		}

		public static void IntegrateMeans(IVectorTransform transform,double[] breaks,double[] bounds,double[] results)
		{
			IntegrateTransformed(transform,breaks,bounds,false,results);
		}

		public static void IntegrateSums(IVectorTransform transform,double[] breaks,double[] bounds,double[] results)
		{
			IntegrateTransformed(transform,breaks,bounds,true,results);
		}
	}

	/// <summary>
	/// Eight points symmetric about 0.5, with weights that sum to 1.
	/// </summary>
	public class GaussLegendre8:ISpectrumData
	{
		public int Count
		{
			get
			{
				return nodes.Length;
			}
		}

		public double[] Frequencies
		{
			get
			{
				return nodes;
			}
		}

		public double[] Amplitudes
		{
			get
			{
				return weights;
			}
		}

		/// <summary>
		/// The arrays are static, so every instance of a rule shares one table, and the properties
		/// hand out the arrays themselves.
		/// </summary>
		private static readonly double[] nodes=new double[]{0.019855071751232023,0.10166676129318652,0.2372337950418355,0.408282678752175,0.5917173212478251,0.7627662049581645,
		0.8983332387068135,0.980144928248768};

		private static readonly double[] weights=new double[]{0.050614268145188 ,0.111190517226687 ,0.1568533229389435,0.181341891689181 ,0.181341891689181 ,0.1568533229389435,
		0.111190517226687 ,0.050614268145188 };

	}

	public class GaussLegendre6:ISpectrumData
	{
		public int Count
		{
			get
			{
				return nodes.Length;
			}
		}

		public double[] Frequencies
		{
			get
			{
				return nodes;
			}
		}

		public double[] Amplitudes
		{
			get
			{
				return weights;
			}
		}

		private static readonly double[] nodes=new double[]{0.03376524       ,0.16939531     ,0.38069041     ,0.6193095900000001,0.83060469     ,0.96623476  };

		private static readonly double[] weights=new double[]{0.08566225       ,0.18038079     ,0.23395697     ,0.23395697     ,0.18038079     ,0.08566225  };
	}

	public class GaussLegendre5:ISpectrumData
	{
		public int Count
		{
			get
			{
				return nodes.Length;
			}
		}

		public double[] Frequencies
		{
			get
			{
				return nodes;
			}
		}

		public double[] Amplitudes
		{
			get
			{
				return weights;
			}
		}

		private static readonly double[] nodes=new double[]{0.04691008       ,0.23076534     ,0.5            ,0.76923466     ,0.95308992 };

		private static readonly double[] weights=new double[]{0.11846344       ,0.23931434     ,0.28444444     ,0.23931434     ,0.11846344 };
	}

	public class GaussLegendre4:ISpectrumData
	{
		public int Count
		{
			get
			{
				return nodes.Length;
			}
		}

		public double[] Frequencies
		{
			get
			{
				return nodes;
			}
		}

		public double[] Amplitudes
		{
			get
			{
				return weights;
			}
		}

		private static readonly double[] nodes=new double[]{0.06943184       ,0.33000948     ,0.66999052     ,0.93056816     };

		private static readonly double[] weights=new double[]{0.17392742       ,0.32607258     ,0.32607258     ,0.17392742  };
	}

	public class GaussLegendre3:ISpectrumData
	{
		public int Count
		{
			get
			{
				return nodes.Length;
			}
		}

		public double[] Frequencies
		{
			get
			{
				return nodes;
			}
		}

		public double[] Amplitudes
		{
			get
			{
				return weights;
			}
		}

		/// <summary>
		/// Points sit at 0.5 and 0.5±0.3873, with weights 5/18, 4/9 and 5/18 that sum to 1;
		/// PiecewiseIntegrator uses this table.
		/// </summary>
		private static readonly double[] nodes=new double[]{0.11270166               ,0.5                        ,0.88729834         };

		private static readonly double[] weights=new double[]{0.2777777777777778       ,0.4444444444444444         ,0.2777777777777778 };
	}
	/// <summary>
	/// Gives static access to one shared instance of each rule. The properties return the rule's
	/// own arrays, so changing an element would change it for every user of that rule.
	/// </summary>
	internal class QuadratureRules
	{
		private static readonly GaussLegendre3 gauss3=new GaussLegendre3();

		public static double[] Gauss3Nodes
		{
			get
			{
				return gauss3.Frequencies;
			}
		}

		public static double[] Gauss3Weights
		{
			get
			{
				return gauss3.Amplitudes;
			}
		}

		private static readonly GaussLegendre4 gauss4=new GaussLegendre4();

		public static double[] Gauss4Nodes
		{
			get
			{
				return gauss4.Frequencies;
			}
		}

		public static double[] Gauss4Weights
		{
			get
			{
				return gauss4.Amplitudes;
			}
		}

		private static readonly GaussLegendre5 gauss5=new GaussLegendre5();

		public static double[] Gauss5Nodes
		{
			get
			{
				return gauss5.Frequencies;
			}
		}

		public static double[] Gauss5Weights
		{
			get
			{
				return gauss5.Amplitudes;
			}
		}

		private static readonly GaussLegendre6 gauss6=new GaussLegendre6();

		public static double[] Gauss6Nodes
		{
			get
			{
				return gauss6.Frequencies;
			}
		}

		public static double[] Gauss6Weights
		{
			get
			{
				return gauss6.Amplitudes;
			}
		}

		private static readonly GaussLegendre8 gauss8=new GaussLegendre8();

		public static double[] Gauss8Nodes
		{
			get
			{
				return gauss8.Frequencies;
			}
		}

		public static double[] Gauss8Weights
		{
			get
			{
				return gauss8.Amplitudes;
			}
		}
	}
}
