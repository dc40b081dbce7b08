/*
 * Plain data types for the chart. AxisTickLabel holds one axis tick's position, text and
 * priorities, and the two EventArgs classes carry selection and mouse details to event handlers.
 * None of them does work beyond storing values. ChartMouseEventArgs keeps the mouse event together
 * with the chart area, pixel location, two plot points and two transformers, all passed in at
 * construction.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using S3.GUI;

namespace Charting
{
    public struct AxisTickLabel
    {
        /// <summary>
        /// Stored as float, so the double given to a constructor is narrowed; 0.1, for example,
        /// keeps only float precision, and Equals then compares the narrowed values.
        /// </summary>
        public float Value;

        public string Label;

        /// <summary>
        /// No constructor takes this. All three leave it at SeriesMode.Default, so callers set it
        /// afterwards.
        /// </summary>
        public SeriesMode Kind;

        public TickPriorities Priority;

        public TickPriorities GridPriority;

        public AxisTickLabel(double value, string label, TickPriorities priority, TickPriorities gridPriority)
        {
            this.Value = (float)value;
            this.Label = label;
            this.Priority = priority;
            this.GridPriority = gridPriority;
            this.Kind = SeriesMode.Default;
        }

        /// <summary>
        /// Chains to the full constructor with the zero value of TickPriorities for the grid
        /// priority; the two-argument form uses that zero value for both priorities.
        /// </summary>
        public AxisTickLabel(double value, string label, TickPriorities priority)
            : this(value, label, priority, 0)
        {
        }

        public AxisTickLabel(double value, string label)
            : this(value, label, 0, 0)
        {
        }

        public override string ToString()
        {
            return "Value=" + this.Value + " Label=" + this.Label + " Priority=" + this.Priority + " GridPriority=" + this.GridPriority;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is AxisTickLabel))
            {
                return false;
            }
            AxisTickLabel other = (AxisTickLabel)obj;
            // Compares with ==, so a NaN Value never equals itself. Two labels also differ if only
            // their Kind differs, although ToString does not print Kind.
            return (this.GridPriority == other.GridPriority && this.Priority == other.Priority && this.Label == other.Label && this.Kind == other.Kind) && this.Value == other.Value;
        }
    }

    public class SelectionEventArgs : EventArgs
    {
        bool isSelected;

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }
    }

    /// <summary>
    /// Bundles the mouse event with the chart area, mouse event kind, pixel location and both plot coordinates
    /// and their transformers.
    /// </summary>
    public class ChartMouseEventArgs : EventArgs
    {
        public ChartMouseAction ChartArea;

        public MouseEventArgs MouseArgs;

        public PointF Plot1;

        public PointF Plot2;

        public Point Location;

        public MatrixTransformer Transform1;

        public MatrixTransformer Transform2;

        public ChartMouseButtonState State;

        public ChartMouseEventArgs(ChartMouseButtonState state, MouseEventArgs mouseArgs, ChartMouseAction chartArea, Point location, PointF plot1, PointF plot2, MatrixTransformer transform1, MatrixTransformer transform2)
        {
            this.State = state;
            this.MouseArgs = mouseArgs;
            this.ChartArea = chartArea;
            this.Location = location;
            this.Plot1 = plot1;
            this.Plot2 = plot2;
            this.Transform1 = transform1;
            this.Transform2 = transform2;
        }

        public override string ToString()
        {
            // Only the area and plot points are printed; the state, location and transformers are
            // left out.
            return string.Format("ChartArea = {0}; Plot1 = {1}; Plot2= {2}", this.ChartArea, this.Plot1, this.Plot2);
        }
    }
}
