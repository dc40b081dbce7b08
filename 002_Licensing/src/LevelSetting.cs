/*
 * Holds an index, a curve point and a start/end pair of doubles. The constructor assigns all four
 * through private setters, so other code can read them but never change them after construction.
 * No check is made on the values: start and end are stored exactly as passed, in whatever order.
 */
using System;
using Licensing;

namespace Licensing
{
    class LevelSetting : s4fgi.PointBase
    {
        public LevelSetting(int index, EventRunner.Point3D curve, double start, double end)
        {
            Index = index;
            Curve = curve;
            Start = start;
            End = end;
        }

        public int Index
        {
            get => index;
            private set => index = value;
        }

        public EventRunner.Point3D Curve
        {
            get => curve;
            private set => curve = value;
        }

        public double Start
        {
            get => start;
            private set => start = value;
        }

        public double End
        {
            get => end;
            private set => end = value;
        }

        int index;
        EventRunner.Point3D curve;
        double start;
        double end;
    }
}
