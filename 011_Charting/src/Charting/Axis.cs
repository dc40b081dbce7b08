/*
 * Keeps a declared value range for one chart axis, plus a separate layout range that starts equal
 * to it and can be widened or narrowed by ApplyExpansion according to Expansion. CreateRenderer
 * builds an AxisTicks from the current layout bounds, the inherited tick style settings and any
 * tick labels set through SetDataPoints. Later layout updates are pushed into that AxisTicks
 * object. Setting Minimum or Maximum resets the matching layout bound and discards any earlier
 * expansion, but it does not update a renderer that already exists.
 */
namespace Charting {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;

    public class Axis : AxisTickStyle {
        /// <summary>
        /// Declared bounds default to 0 and 10; the Layout fields are the bounds actually handed to
        /// the tick renderer.
        /// </summary>
        internal float MinimumValue;
        internal float MaximumValue = 10F;
        internal float LayoutMinimum;
        internal float LayoutMaximum = 10F;
        private string caption = "";
        private System.Drawing.Color captionColor = System.Drawing.Color.Black;
        private AxisKind expansion;
        private AxisTicks ticks;
        /// <summary>
        /// Stays null until SetDataPoints is called; it is passed as is to AxisTicks.
        /// </summary>
        private System.Collections.Generic.List<AxisTickLabel> tickLabels;

        public Axis() {
            this.tickLabels = null;
        }

        public Axis(float minimum, float maximum)
            : this() {
            this.Minimum = minimum;
            this.Maximum = maximum;
        }

        /// <summary>
        /// The number format is stored as Prefix, the unit as Suffix, the scale text as
        /// MinLabelWidthText, and showTicks sets ShowGridLines.
        /// </summary>
        public Axis(float minimum, float maximum, string caption, string numberFormat, string unit, System.Drawing.Color captionColor, AxisKind expansion, string scaleText, int majorTickLength, int mediumTickLength, int minorTickLength, bool showTicks) {
            this.MaximumValue = 10F;
            this.LayoutMaximum = 10F;
            this.caption = "";
            this.captionColor = System.Drawing.Color.Black;
            this.Minimum = minimum;
            this.Maximum = maximum;
            this.caption = caption;
            this.Suffix = unit;
            this.Prefix = numberFormat;
            this.captionColor = captionColor;
            this.expansion = expansion;
            this.MinLabelWidthText = scaleText;
            this.MajorTickLength = majorTickLength;
            this.MediumTickLength = mediumTickLength;
            this.MinorTickLength = minorTickLength;
            this.ShowGridLines = showTicks;
        }

        [NotifyParentProperty(true), Description("Smallest value of this axis"), DefaultValue(0F)]
        public float Minimum {
            get {
                return this.MinimumValue;
            }
            set {
                // Assigning an unchanged value does nothing. Any real change also resets the
                // layout minimum, so an earlier expansion on this side is lost.
                if (this.MinimumValue != value) {
                    this.MinimumValue = value;
                    this.LayoutMinimum = value;
                }
            }
        }

        [Browsable(false)]
        public float LayoutMinimumValue {
            get {
                return this.LayoutMinimum;
            }
        }

        [Browsable(false)]
        public float LayoutMaximumValue {
            get {
                return this.LayoutMaximum;
            }
        }

        /// <summary>
        /// Keeps the caller's list reference rather than a copy; it only takes effect at the next
        /// CreateRenderer.
        /// </summary>
        public void SetDataPoints(System.Collections.Generic.List<AxisTickLabel> labels) {
            this.tickLabels = labels;
        }

        internal void UpdateLayoutMinimum(float value) {
            this.LayoutMinimum = value;
            // Ticks is null until CreateRenderer runs, so before that only the stored layout bound
            // changes.
            if (this.ticks != null) {
                this.ticks.MinValue = this.LayoutMinimum;
            }
        }

        internal void UpdateLayoutMaximum(float value) {
            this.LayoutMaximum = value;
            if (this.ticks != null) {
                this.ticks.MaxValue = this.LayoutMaximum;
            }
        }

        /// <summary>
        /// The new bounds are measured from the declared range, so repeating the call with the same
        /// requiredRange does not compound. For example, with 0..10 and requiredRange 14, gap is 4:
        /// Primary gives -2..12, Secondary gives -4..10 and Tertiary gives 0..14. A smaller
        /// requiredRange makes gap negative and shrinks the layout range. Any other AxisKind value
        /// leaves the layout untouched.
        /// </summary>
        internal void ApplyExpansion(float requiredRange) {
            float gap = requiredRange - this.Range;
            switch (this.expansion) {
                case AxisKind.Primary:
                    this.UpdateLayoutMinimum(this.MinimumValue - (((float)0.5F) * gap));
                    this.UpdateLayoutMaximum(this.MaximumValue + (((float)0.5F) * gap));
                    break;

                case AxisKind.Secondary:
                    this.UpdateLayoutMinimum(this.MinimumValue - gap);
                    break;

                case AxisKind.Tertiary:
                    this.UpdateLayoutMaximum(this.MaximumValue + gap);
                    break;
            }
        }

        [NotifyParentProperty(true), Description("Largest value of this axis"), DefaultValue((float)10F)]
        public float Maximum {
            get {
                return this.MaximumValue;
            }
            set {
                // Like Minimum, a real change resets the layout maximum and drops any expansion on
                // that side.
                if (this.MaximumValue != value) {
                    this.MaximumValue = value;
                    this.LayoutMaximum = value;
                }
            }
        }

        [Description("Caption for this axis"), DefaultValue(""), NotifyParentProperty(true)]
        public string Caption {
            get {
                return this.caption;
            }
            set {
                if (this.caption != value) {
                    this.caption = value;
                }
            }
        }

        [NotifyParentProperty(true), Editor(typeof(ColorEditor), typeof(UITypeEditor)), Description("Color for the caption of this axis")]
        public Color CaptionColor {
            get {
                return this.captionColor;
            }
            set {
                if (this.captionColor != value) {
                    this.captionColor = value;
                }
            }
        }

        [Description("If necessary, enlarge range in this direction(s)"), DefaultValue(AxisKind.Primary), NotifyParentProperty(true)]
        public AxisKind Expansion {
            get {
                return this.expansion;
            }
            set {
                if (this.expansion != value) {
                    this.expansion = value;
                }
            }
        }

        [Browsable(false)]
        public float Range {
            get {
                // The absolute value keeps the range positive even when Maximum is below Minimum.
                return Math.Abs((float)(this.MaximumValue - this.MinimumValue));
            }
        }

        [Browsable(false)]
        public float LayoutRange {
            get {
                // This uses the layout bounds, so it reflects any expansion that has been applied.
                return Math.Abs((float)(this.LayoutMaximum - this.LayoutMinimum));
            }
        }

        /// <summary>
        /// Takes a snapshot of the layout bounds and label settings and replaces any earlier
        /// renderer. Settings changed afterwards need another call to take effect, except layout
        /// bounds, which the Update methods forward.
        /// </summary>
        public void CreateRenderer(bool isHorizontal, int size, System.Drawing.Font font) {
            this.ticks = new AxisTicks(isHorizontal, size, this.LayoutMinimumValue, this.LayoutMaximumValue, font, base.Prefix, base.Suffix, base.MinLabelWidthText, this.tickLabels);
        }

        internal AxisTicks Ticks {
            get {
                return this.ticks;
            }
        }

        public bool HasCustomSettings() {
            // Compares against the default values 0 and 10, empty caption, prefix, suffix and
            // label width text, a Black caption, Primary expansion, and tick lengths 6, 4 and 2.
            if (((((this.MinimumValue != 0F) || (this.MaximumValue != 10F)) || (this.caption != "")) || ((((base.Suffix != "") || (base.Prefix != "")) || (this.captionColor != System.Drawing.Color.Black)) || (this.expansion != AxisKind.Primary))) || (((((base.MajorTickLength != 6) || (base.MediumTickLength != 4)) || (base.MinorTickLength != 2)) || (base.MinLabelWidthText != "")))) {
                return true;
            }
            return false;
        }

        public Axis Clone() {
            Axis axis = new Axis();
            axis.caption = this.caption;
            axis.captionColor = this.captionColor;
            axis.expansion = this.expansion;
            axis.Prefix = base.Prefix;
            axis.Suffix = base.Suffix;
            axis.ShowGridLines = base.ShowGridLines;
            axis.MinLabelWidthText = base.MinLabelWidthText;
            axis.MinorTickLength = base.MinorTickLength;
            axis.MajorTickLength = base.MajorTickLength;
            axis.MediumTickLength = base.MediumTickLength;
            // A null list stays null. Otherwise the clone gets a new list, but the AxisTickLabel
            // items are shared with this axis.
            if (this.tickLabels == null) {
                axis.tickLabels = this.tickLabels;
            }
            else {
                axis.tickLabels = new System.Collections.Generic.List<AxisTickLabel>();
                for (int i = 0; i < this.tickLabels.Count; i++) {
                    axis.tickLabels.Add(this.tickLabels[i]);
                }
            }
            // The bounds are set last through the properties, so the clone's layout range equals
            // its declared range. The clone has no renderer until its own CreateRenderer call.
            axis.Minimum = this.MinimumValue;
            axis.Maximum = this.MaximumValue;
            return axis;
        }

        public override string ToString() {
            // Shows only the declared bounds, formatted with the current culture, for example "0;
            // 10".
            return string.Format("{0}; {1}", this.MinimumValue, this.MaximumValue);
        }
    }
}
