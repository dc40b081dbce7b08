/*
 * Keeps a list of intervals into which AddRange merges new ranges. Intervals the new range covers
 * are dropped, intervals holding one of its ends are stretched and joined, and a range touching
 * nothing is inserted before the first interval that starts past its end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace s3
{
	public class IntervalSet
	{
		private readonly List<Interval> intervals = new List<Interval>();

		public IntervalSet() { }
		public IntervalSet(Interval interval)
		{
			this.intervals.Add(interval);
		}

		public IntervalSet(double start, double end)
		{
			this.intervals.Add(new Interval(start, end));
		}

		public System.Collections.Generic.List<Interval> Intervals
		{
			get
			{
				return this.intervals;
			}
		}

		public void AddInterval(Interval interval)
		{
			this.AddRange(interval.Start, interval.End);
		}

		public void AddAll(IntervalSet other)
		{
			for (int i = 0; i < other.intervals.Count; i++)
			{
				this.AddRange(other.intervals[i].Start, other.intervals[i].End);
			}
		}

		public void AddRange(double start, double end)
		{
			int startIndex;
			int endIndex;
			// Walks backwards so RemoveAt does not shift unchecked entries; the i++ only makes the
			// next pass re-check the entry that slid into slot i.
			for (int i = this.intervals.Count - 1; i >= 0; i--)
			{
				if ((this.intervals[i].CoversRange(start, end)))
				{
					this.intervals.RemoveAt(i);
					if (i < this.intervals.Count - 1)
					{
						i++;
					}
				}
			}
			startIndex = -1;
			endIndex = -1;
			// An interval holding start is extended to at least end; the first later interval
			// holding end takes start as its new start and stops the scan.
			for (int i = 0; i < this.intervals.Count; i++)
			{
				if ((this.intervals[i].ContainsPoint(start)))
				{
					this.intervals[i].End = Math.Max(this.intervals[i].End, end);
					startIndex = i;
				}
				else if ((this.intervals[i].ContainsPoint(end)))
				{
					this.intervals[i].Start = start;
					endIndex = i;
					break;
				}
			}
			// Both ends hit different intervals, so they are joined: {[1,5],[10,15]} plus [3,12]
			// gives [1,12] and [3,15], then [1,15].
			if (startIndex >= 0 && endIndex >= 0)
			{
				this.intervals[startIndex].End = this.intervals[endIndex].End;
				this.intervals.RemoveAt(endIndex);
			}
			if (startIndex < 0 && endIndex < 0)
			{
				int insertAt = this.intervals.Count;
				for (int i = 0; i < this.intervals.Count; i++)
				{
					if (this.intervals[i].Start > end)
					{
						insertAt = i;
						break;
					}
				}
				this.intervals.Insert(insertAt, new Interval(start, end));
			}
		}

		public bool ContainsValue(double value)
		{
			for (int i = 0; i < this.intervals.Count; i++)
			{
				if (this.intervals[i].ContainsPoint(value))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// An empty set returns false with both bounds 0.
		/// </summary>
		public bool GetBounds(out double min, out double max)
		{
			if (this.intervals.Count == 0)
			{

				min = 0;
				max = 0;
				return false;
			}
			double lowest = this.intervals[0].Start;
			double highest = this.intervals[0].End;
			for (int i = 1; i < this.intervals.Count; i++)
			{
				if (this.intervals[i].Start < lowest)
				{
					lowest = this.intervals[i].Start;
				}
				if (this.intervals[i].End > highest)
				{
					highest = this.intervals[i].End;
				}
			}
			min = lowest;
			max = highest;
			return true;
		}


		public void Compact()
		{
			for (int i = 0; i < this.intervals.Count; i++)
			{
			}
		}

		/// <summary>
		/// AddRange(2, 21) drops [10,15] and [16,17], then joins [1,5] and [20,22] into [1,22].
		/// </summary>
		public static void RunDemo()
		{
			IntervalSet set = new IntervalSet(1, 5);
			set.AddRange(16, 17);
			set.AddRange(10, 15);
			set.AddRange(20, 22);
			set.Compact();
			set.AddRange(2, 21);
			set.Compact();
		}
	}
}
