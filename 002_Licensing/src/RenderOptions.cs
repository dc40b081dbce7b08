/*
 * Groups the settings for drawing one shape: its samples, a threshold, view flags, a color
 * spectrum style, whether it is filled and closed, and an index. Every property has a public
 * setter, so callers can change options after construction.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal class RenderOptions
    {
        /// <summary>
        /// Samples is a concrete List, unlike the IList used by LayoutParams and ViewportSettings,
        /// so callers can use List-only members such as FindAll.
        /// </summary>
        public List<Sample> Samples
        {
            get
            {
                return samples;
            }
            set
            {
                samples = value;
            }
        }

        public double Threshold
        {
            get
            {
                return threshold;
            }
            set
            {
                threshold = value;
            }
        }

        public ViewFlags2 Flags
        {
            get
            {
                return flags;
            }
            set
            {
                flags = value;
            }
        }

        public Charting.ColorSpectrum Style
        {
            get
            {
                return style;
            }
            set
            {
                style = value;
            }
        }

        public bool Filled
        {
            get
            {
                return filled;
            }
            set
            {
                filled = value;
            }
        }

        public bool Closed
        {
            get
            {
                return closed;
            }
            set
            {
                closed = value;
            }
        }

        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }


        /// <summary>
        /// Assigns each argument to its property with no validation; the sample list reference is
        /// kept, not copied, so the caller and this object share one list.
        /// </summary>
        public RenderOptions(List<Sample> sampleList, double thresholdValue, ViewFlags2 viewFlags, Charting.ColorSpectrum shapeStyle, bool isFilled, bool isClosed, int indexValue)
        {
            Samples = sampleList;
            Threshold = thresholdValue;
            Flags = viewFlags;
            Style = shapeStyle;
            Filled = isFilled;
            Closed = isClosed;
            Index = indexValue;
        }

        private List<Sample> samples;
        private double threshold;
        private ViewFlags2 flags;
        private Charting.ColorSpectrum style;
        private bool filled;
        private bool closed;
        private int index;
    }
}
