/*
 * Works out where the labelled ticks and the unlabelled minor ticks of one chart axis go, and how
 * wide the widest label is, for a value range drawn over pixelLength pixels. Changing orientation,
 * minimum or maximum marks the state dirty, and GetTicks, GetMinorTicks and GetLabelSize each call
 * Recalculate first, which rebuilds only while dirty. With custom ticks, the first priority whose
 * labels fit without overlap is chosen; without them, the finest round step from a fixed divisor
 * table whose labels fit is chosen. Labels are measured with the axis font along the axis
 * direction.
 */
using S3.GUI;
using System;
using System.Collections.Generic;
using System.Drawing;
namespace Charting
{
	internal class AxisTicks
	{
		private bool isHorizontal = true;
		private string suffix;
		private string prefix;
		private string minWidthText;
		private int pixelLength;
		private float minValue;
		private float maxValue;
		private Font font;
		private AxisTickLabel[] ticks;
		private List<AxisTickLabel> customTicks;
		private List<AxisTickLabel> minorTicks;
		/// <summary>
		/// Set by the constructor and by changes to orientation or range, and cleared at the end of
		/// Recalculate; font, prefix, suffix and pixelLength have no setters, so they never set it.
		/// </summary>
		private bool isDirty;
		/// <summary>
		/// Pixels required between neighbouring label edges; as a plain field, changing it does not
		/// mark the ticks dirty.
		/// </summary>
		public int MinLabelGap = 8;
		/// <summary>
		/// Widest label in pixels including prefix and suffix; on vertical axes with minimum-width
		/// text it also starts from that text's width.
		/// </summary>
		private int labelSize;
		public bool IsHorizontal
		{
			get
			{
				return this.isHorizontal;
			}
			set
			{
				if (this.isHorizontal != value)
				{
					this.isHorizontal = value;
					this.isDirty = true;
				}
			}
		}
		public float MinValue
		{
			get
			{
				return this.minValue;
			}
			set
			{
				if (this.minValue != value)
				{
					this.minValue = value;
					this.isDirty = true;
				}
			}
		}
		public float MaxValue
		{
			get
			{
				return this.maxValue;
			}
			set
			{
				if (this.maxValue != value)
				{
					this.maxValue = value;
					this.isDirty = true;
				}
			}
		}
		public AxisTicks(bool isHorizontal, int pixelLength, float minValue, float maxValue, Font font, string prefix, string suffix, string minWidthText, List<AxisTickLabel> customTicks)
		{
			this.isHorizontal = isHorizontal;
			this.pixelLength = pixelLength;
			this.minValue = minValue;
			this.maxValue = maxValue;
			this.font = font;
			this.customTicks = customTicks;
			this.isDirty = true;
			this.suffix = suffix;
			this.prefix = prefix;
			this.minWidthText = minWidthText;
		}
		public AxisTicks(bool isHorizontal, int pixelLength, float minValue, float maxValue, Font font, string prefix, string suffix, string minWidthText)
			: this(isHorizontal, pixelLength, minValue, maxValue, font, prefix, suffix, minWidthText, null)
		{
		}
		private void Recalculate()
		{
			if (this.isDirty)
			{
				if (this.isHorizontal || this.minWidthText == "")
				{
					this.labelSize = 0;
				}
				else
				{
					this.labelSize = Static.GetStringWidth(this.prefix + this.minWidthText + this.suffix, this.font);
				}
				if (this.customTicks != null && this.customTicks.Count > 0)
				{
					List<AxisTickLabel> list = new List<AxisTickLabel>();
					// Stays Highest when no priority's labels fit, and Highest is then used for
					// the split below.
					TickPriorities selectedPriority = TickPriorities.Highest;
					this.ticks = null;
					// Priorities are tried in the order Enum.GetValues returns them; a tick
					// belongs to a priority when its Priority flags contain all of that priority's
					// bits.
					TickPriorities[] priorities = (TickPriorities[])Enum.GetValues(typeof(TickPriorities));
					for (int i = 0; i < priorities.Length; i++)
					{
						TickPriorities priority = priorities[i];
						list.Clear();
						for (int j = 0; j < this.customTicks.Count; j++)
						{
							if ((this.customTicks[j].Priority & priority) == priority)
							{
								list.Add(this.customTicks[j]);
							}
						}
						if (list.Count > 0)
						{
							Size firstSize = Static.GetStringSize(this.prefix + list[0].Label + this.suffix, this.font);
							int previousExtent = this.isHorizontal ? firstSize.Width : firstSize.Height;
							int previousPosition = this.ValueToPixel((double)list[0].Value);
							bool fits = true;
							for (int k = 1; k < list.Count; k++)
							{
								Size size = Static.GetStringSize(this.prefix + list[k].Label + this.suffix, this.font);
								int extent = this.isHorizontal ? size.Width : size.Height;
								int position = this.ValueToPixel((double)list[k].Value);
								// Neighbours fit when their pixel distance is at least half their
								// summed extents plus MinLabelGap: labels 30 and 20 pixels wide
								// need 25 + 8 = 33 pixels between positions. Extents are widths on
								// horizontal axes and heights on vertical ones, and the integer
								// division rounds the half down.
								if (Math.Abs(position - previousPosition) < (previousExtent + extent) / 2 + this.MinLabelGap)
								{
									fits = false;
									break;
								}
								previousPosition = position;
								previousExtent = extent;
							}
							if (fits)
							{
								selectedPriority = priority;
								this.ticks = list.ToArray();
								break;
							}
						}
					}
					list.Clear();
					this.minorTicks = new List<AxisTickLabel>();
					// Each custom tick goes into minorTicks with a kind: Extended and labelled in
					// ticks when it matches the chosen priority, Alternate and added to ticks with
					// an empty label when only its GridPriority matches, otherwise Default and
					// left out of ticks. Only labelled ticks widen labelSize.
					for (int l = 0; l < this.customTicks.Count; l++)
					{
						AxisTickLabel item = this.customTicks[l];
						if ((this.customTicks[l].Priority & selectedPriority) == selectedPriority)
						{
							item.Kind = SeriesMode.Extended;
							list.Add(this.customTicks[l]);
							this.labelSize = Math.Max(this.labelSize, Static.GetStringWidth(this.prefix + this.customTicks[l].Label + this.suffix, this.font));
						}
						else
						{
							if ((this.customTicks[l].GridPriority & selectedPriority) == selectedPriority)
							{
								item.Kind = SeriesMode.Alternate;
								AxisTickLabel unlabeled = this.customTicks[l];
								unlabeled.Label = "";
								list.Add(unlabeled);
							}
							else
							{
								item.Kind = SeriesMode.Default;
							}
						}
						this.minorTicks.Add(item);
					}
					this.ticks = list.ToArray();
				}
				else
				{
					float[] divisors = new float[]
					{
						20f,
						10f,
						5f,
						4f,
						2.5f,
						2f,
						1f,
						0.5f,
						0.4f,
						0.25f,
						0.2f,
						0.1f
					};
					// Example: range 0 to 73 gives span 73, magnitude 1 and power 10, so candidate
					// steps run from 10 / 20 = 0.5 up to 10 / 0.1 = 100; a span of 0 is treated as
					// 1, giving power 1.
					double span = (double)(this.maxValue - this.minValue);
					double magnitude = Math.Floor(Math.Log10(span != 0.0 ? span : 1.0));
					double power = Math.Pow(10.0, magnitude);
					string format = "";
					bool fits = true;
					int first = 0;
					int last = 0;
					double offset = 0.0;
					double interval = 1.0;
					// Steps are tried from finest to coarsest and the first whose labels all fit
					// is kept; if none fits, the values from the last divisor, ten times power,
					// are used.
					for (int d = 0; d < divisors.Length; d++)
					{
						interval = power / divisors[d];
						last = (int)Math.Floor((double)this.maxValue / interval);
						first = (int)Math.Ceiling((double)this.minValue / interval);
						// If the step has no more than one multiple inside the range, the range is
						// widened by one step on each side and shifted by the previous, coarser
						// step. On the first divisor there is no previous entry, so no shift is
						// applied.
						if (first >= last)
						{
							offset = d > 0 ? power / divisors[d - 1] : 0.0;
							last = (int)Math.Floor((double)this.maxValue / interval) + 1;
							first = (int)Math.Ceiling((double)this.minValue / interval) - 1;
						}
						// Decimals follow the step's order of magnitude: step 0.5 gives 1, step 10
						// gives 0. Divisors 4 and 0.4 give steps such as 2.5 or 0.25 that need one
						// more digit, so 2.5 gets F1 and 0.25 gets F2.
						int decimals = (int)Math.Max(0.0, -Math.Floor(Math.Log10(interval)));
						if (divisors[d] == 4f || divisors[d] == 0.4f)
						{
							decimals++;
						}
						format = "{0:F" + decimals + "}";
						// Labels are measured with prefix and suffix, but the tick labels stored
						// below hold only the formatted number.
						string firstText = this.prefix + string.Format(format, first * interval + offset) + this.suffix;
						Size firstSize = Static.GetStringSize(firstText, this.font);
						int previousExtent = this.isHorizontal ? firstSize.Width : firstSize.Height;
						int previousPosition = this.ValueToPixel(first * interval + offset);
						fits = true;
						for (int m = first + 1; m <= last; m++)
						{
							string text = this.prefix + string.Format(format, m * interval + offset) + this.suffix;
							Size size = Static.GetStringSize(text, this.font);
							int extent = this.isHorizontal ? size.Width : size.Height;
							int position = this.ValueToPixel(m * interval + offset);
							if (Math.Abs(position - previousPosition) < (previousExtent + extent) / 2 + this.MinLabelGap)
							{
								fits = false;
								break;
							}
							previousExtent = extent;
							previousPosition = position;
						}
						if (fits)
						{
							break;
						}
					}
					// One labelled Extended tick per step multiple from first to last; range 0 to
					// 73 with step 10 gives first 0, last 7 and labels 0 to 70.
					this.ticks = new AxisTickLabel[last - first + 1];
					for (int n = first; n <= last; n++)
					{
						double value = n * interval + offset;
						string label = string.Format(format, value);
						this.labelSize = Math.Max(this.labelSize, Static.GetStringWidth(this.prefix + label + this.suffix, this.font));
						this.ticks[n - first] = new AxisTickLabel(value, label);
						this.ticks[n - first].Kind = SeriesMode.Extended;
					}
					int[] subdivisions = new int[]
					{
						10,
						4,
						2
					};
					// With evenly spaced ticks this equals the chosen step; majorPixels is that
					// step in pixels, so step 10 over 73 units on 300 pixels gives 41.
					double majorStep = (this.ticks[this.ticks.Length - 1].Value - this.ticks[0].Value) / (this.ticks.Length - 1);
					int majorPixels = (int)Math.Floor(majorStep * this.pixelLength / (double)(this.maxValue - this.minValue));
					int subdivision = 0;
					// Picks the finest subdivision whose minor ticks would be more than 3 pixels
					// apart: 41 pixels exceed 3 * 10, so 10 parts are used.
					for (int s = 0; s < subdivisions.Length; s++)
					{
						if (majorPixels > 3 * subdivisions[s])
						{
							subdivision = subdivisions[s];
							break;
						}
					}
					double minorStep = majorStep / subdivision;
					// Starting one major step below the first label covers values between minValue
					// and that label; only values within minValue and maxValue are kept, and the
					// loop ends after the first value past maxValue.
					double start = this.ticks[0].Value - majorStep;
					double minorValue = start;
					int minorIndex = 0;
					this.minorTicks = new List<AxisTickLabel>();
					do
					{
						minorIndex++;
						minorValue = start + minorIndex * minorStep;
						if (minorValue <= this.maxValue && minorValue >= this.minValue)
						{
							AxisTickLabel minorTick = new AxisTickLabel(minorValue, "");
							// The index counts from that start, so every subdivision-th tick falls
							// on a major tick and becomes Extended, and the one halfway between
							// becomes Alternate; with 10 parts indices 5 and 15 are Alternate and
							// 10 and 20 Extended. Other ticks keep the Kind the AxisTickLabel
							// constructor gives them.
							if (minorIndex % (subdivision / 2) == 0)
							{
								if (minorIndex % subdivision != 0)
								{
									minorTick.Kind = SeriesMode.Alternate;
								}
								else
								{
									minorTick.Kind = SeriesMode.Extended;
								}
							}
							this.minorTicks.Add(minorTick);
						}
					}
					while (minorValue <= this.maxValue);
				}
				this.isDirty = false;
			}
		}
		private int ValueToPixel(double value)
		{
			// Maps a value linearly onto 0..pixelLength. If minValue equals maxValue, every value
			// maps to 0.
			if (this.maxValue == this.minValue)
			{
				return 0;
			}
			// Example: range 0 to 73 over 300 pixels puts value 10 at 10 * 300 / 73 = 41.1,
			// rounded to 41.
			return (int)Math.Round((value - this.minValue) * this.pixelLength / (double)(this.maxValue - this.minValue));
		}
		/// <summary>
		/// Returns the internal array itself, so changes made by the caller remain until the next
		/// rebuild.
		/// </summary>
		public AxisTickLabel[] GetTicks()
		{
			this.Recalculate();
			return this.ticks;
		}
		/// <summary>
		/// Unlike GetTicks, gives out a new array on each call.
		/// </summary>
		public AxisTickLabel[] GetMinorTicks()
		{
			this.Recalculate();
			if (this.minorTicks != null)
			{
				return this.minorTicks.ToArray();
			}
			return null;
		}
		public int GetLabelSize()
		{
			this.Recalculate();
			return this.labelSize;
		}
	}
}
