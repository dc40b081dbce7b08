/*
 * Holds the tick and label settings of one chart axis: text placed before and after each tick
 * label, a sample string meant to set a minimum label width, pixel lengths for three tiers of
 * ticks, and whether major grid lines are shown. Each setter only stores a value that differs from
 * the current one and notifies nobody, so anything using these settings must read the properties
 * again to see changes. The DefaultValue attributes match the field initializers (empty strings,
 * 6, 4, 2, true). GetTickLength turns the SeriesMode kind of a tick into one of the three lengths.
 */
using System.ComponentModel;
namespace Charting
{
	public class AxisTickStyle
	{
		private string suffix = "";
		private string prefix = "";
		private string minLabelWidthText = "";
		private int majorTickLength = 6;
		private int mediumTickLength = 4;
		private int minorTickLength = 2;
		private bool showGridLines = true;
		[DefaultValue(""), NotifyParentProperty(true), Description("Suffix for all tick-labels of this axis")]

		public string Suffix
		{
			get
			{
				return this.suffix;
			}
			set
			{
				if (this.suffix != value)
				{
					this.suffix = value;
				}
			}
		}
		/// <summary>
		/// Only the sample string is stored; no width is measured in this class.
		/// </summary>
		[DefaultValue(""), Description("Enforces a minimum width of the labels of an axis, so that this string fits."), NotifyParentProperty(true)]

		public string MinLabelWidthText
		{
			get
			{
				return this.minLabelWidthText;
			}
			set
			{
				if (this.minLabelWidthText != value)
				{
					this.minLabelWidthText = value;
				}
			}
		}
		[NotifyParentProperty(true), DefaultValue(""), Description("Prefix for all tick-labels of this axis")]

		public string Prefix
		{
			get
			{
				return this.prefix;
			}
			set
			{
				if (this.prefix != value)
				{
					this.prefix = value;
				}
			}
		}
		/// <summary>
		/// Tick lengths are stored without range checks, so zero or negative values are kept as
		/// given.
		/// </summary>
		[DefaultValue(6), Description("Pixel length of main ticks")]

		public int MajorTickLength
		{
			get
			{
				return this.majorTickLength;
			}
			set
			{
				if (this.majorTickLength != value)
				{
					this.majorTickLength = value;
				}
			}
		}
		[DefaultValue(4), Description("Pixel length of medium ticks")]

		public int MediumTickLength
		{
			get
			{
				return this.mediumTickLength;
			}
			set
			{
				if (this.mediumTickLength != value)
				{
					this.mediumTickLength = value;
				}
			}
		}
		[DefaultValue(2), Description("Pixel length of minor ticks")]

		public int MinorTickLength
		{
			get
			{
				return this.minorTickLength;
			}
			set
			{
				if (this.minorTickLength != value)
				{
					this.minorTickLength = value;
				}
			}
		}
		[Description("Indicates, if grid lines for the major ticks of this axis should be visible."), DefaultValue(true)]

		public bool ShowGridLines
		{
			get
			{
				return this.showGridLines;
			}
			set
			{
				if (this.showGridLines != value)
				{
					this.showGridLines = value;
				}
			}
		}
		public AxisTickStyle()
		{
		}
		/// <summary>
		/// Assigns every field directly rather than through the setters, so null strings are stored
		/// as passed.
		/// </summary>
		public AxisTickStyle(string suffix, string prefix, string minLabelWidthText, int majorTickLength, int mediumTickLength, int minorTickLength, bool showGridLines)
		{
			this.suffix = suffix;
			this.prefix = prefix;
			this.minLabelWidthText = minLabelWidthText;
			this.majorTickLength = majorTickLength;
			this.mediumTickLength = mediumTickLength;
			this.minorTickLength = minorTickLength;
			this.showGridLines = showGridLines;
		}
		public virtual bool IsDefault()
		{
			return !this.showGridLines || this.suffix != "" || this.prefix != "" || this.minLabelWidthText != "" || this.majorTickLength != 6 || this.mediumTickLength != 4 || this.minorTickLength != 2;
		}
		/// <summary>
		/// Default gives the minor length (2 unless changed), Alternate the medium length (4) and
		/// Extended the major length (6); any other SeriesMode value gives 0.
		/// </summary>
		public int GetTickLength(SeriesMode mode)
		{
			switch (mode)
			{
			case SeriesMode.Default:
				return this.minorTickLength;
			case SeriesMode.Alternate:
				return this.mediumTickLength;
			case SeriesMode.Extended:
				return this.majorTickLength;
			default:
				return 0;
			}
		}
	}
}
