/*
 * Bundles the inputs of a layout pass (samples, shape models, view flags and an anchor value) into
 * one object whose properties can be set only through the constructor.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal class LayoutParams
    {
        public IList<Sample> Samples
        {
            get
            {
                return samples;
            }
            private set
            {
                samples = value;
            }
        }

        public List<IShapeModel> Shapes
        {
            get
            {
                return shapes;
            }
            private set
            {
                shapes = value;
            }
        }

        public ViewFlags2 Flags
        {
            get
            {
                return flags;
            }
            private set
            {
                flags = value;
            }
        }

        public float Anchor
        {
            get
            {
                return anchor;
            }
            private set
            {
                anchor = value;
            }
        }


        /// <summary>
        /// Keeps the given list references as they are, without copying or null checks, so later
        /// changes the caller makes to sampleList or shapeList show through Samples and Shapes.
        /// </summary>
        public LayoutParams(IList<Sample> sampleList, ViewFlags2 viewFlags, float anchorValue, List<IShapeModel> shapeList)
        {
            Samples = sampleList;
            Flags = viewFlags;
            Anchor = anchorValue;
            Shapes = shapeList;
        }

        private IList<Sample> samples;
        private List<IShapeModel> shapes;
        private ViewFlags2 flags;
        private float anchor;
    }
}
