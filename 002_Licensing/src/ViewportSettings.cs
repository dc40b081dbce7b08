/*
 * Describes a viewport: samples, an origin, view flags, and left, top, right and bottom edges.
 * Samples, Origin and Flags can be changed later, while the four edges are fixed once the
 * constructor sets them.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal class ViewportSettings
    {
        /// <summary>
        /// Holds the caller's list reference; assigning a new list swaps it whole, while edits to
        /// the shared list itself show through here.
        /// </summary>
        public IList<Sample> Samples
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

        public double Origin
        {
            get
            {
                return origin;
            }
            set
            {
                origin = value;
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

        public double Left
        {
            get
            {
                return left;
            }
            private set
            {
                left = value;
            }
        }

        public double Top
        {
            get
            {
                return top;
            }
            private set
            {
                top = value;
            }
        }

        public double Right
        {
            get
            {
                return right;
            }
            private set
            {
                right = value;
            }
        }

        public double Bottom
        {
            get
            {
                return bottom;
            }
            private set
            {
                bottom = value;
            }
        }

        /// <summary>
        /// The edges are stored exactly as passed, with no check that Left is below Right or Top
        /// below Bottom, so a reversed or empty rectangle is kept as given.
        /// </summary>
        public ViewportSettings(IList<Sample> sampleList, double originValue, ViewFlags2 viewFlags, double leftValue, double topValue, double rightValue, double bottomValue)
        {
            Samples = sampleList;
            Origin = originValue;
            Flags = viewFlags;
            Left = leftValue;
            Top = topValue;
            Right = rightValue;
            Bottom = bottomValue;
        }

        private IList<Sample> samples;
        private double origin;
        private ViewFlags2 flags;
        private double left;
        private double top;
        private double right;
        private double bottom;
    }
}
