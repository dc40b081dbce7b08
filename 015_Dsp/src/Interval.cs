/*
 * Holds a closed range of doubles and tests whether it holds a point or sits inside another range.
 */
namespace s3
{
	public class Interval
	{
		private double start;
		private double end;

		public Interval() { }
		public Interval(double start, double end)
		{
			this.start = start;
			this.end = end;
		}

		public double Start
		{
			get
			{
				return start;
			}
			set
			{
				start = value;
			}
		}

		public double End
		{
			get
			{
				return end;
			}
			set
			{
				end = value;
			}
		}


		/// <summary>
		/// True when this interval lies within other, endpoints included.
		/// </summary>
		public bool ContainsInterval(Interval other)
		{
			return other.Start <= this.start && other.End >= this.end;
		}

		/// <summary>
		/// The same test against bare ends; IntervalSet uses it to find the intervals a new range
		/// swallows.
		/// </summary>
		public bool CoversRange(double rangeStart, double rangeEnd)
		{
			return rangeStart <= this.start && rangeEnd >= this.end;
		}

		public bool ContainsPoint(double value)
		{
			return this.start <= value && this.end >= value;
		}
	}
}
