/*
 * Treats ViewFlags2 as an ordered ladder from OptionA to OptionE. Next and previous walk one rung
 * at a time, FindLowest and FindHighest return the first set rung from either end,
 * GetCumulativeMask collects a rung and all rungs above it, and GetStepCount maps each rung to a
 * power of three. The file also converts gain levels to linear power and turns samples into
 * points.
 */
using System.Collections.Generic;
using System.Linq;
using S4.Core;

namespace Licensing
{
    public static class SpectrumExtensions
    {
        public static ViewFlags2 FindLowest(this ViewFlags2 flags)
        {
            var flop = ViewFlags2.OptionA;

            // Walks upward from OptionA until it reaches a rung set in flags. Example: OptionC |
            // OptionE gives OptionC. Past OptionE, GetNextStep yields None.
            while (flop != 0 && (flop & flags) == 0)
                flop = flop.GetNextStep();

            return flop;
        }

        public static ViewFlags2 GetPreviousStep(this ViewFlags2 step)
        {
            switch (step)
            {
                case ViewFlags2.OptionE:
                    return ViewFlags2.OptionD;
                case ViewFlags2.OptionD:
                    return ViewFlags2.OptionC;
                case ViewFlags2.OptionC:
                    return ViewFlags2.OptionB;
                case ViewFlags2.OptionB:
                    return ViewFlags2.OptionA;
                default:
                    // Any value other than OptionB through OptionE, including combined flags, maps
                    // to None.
                    return ViewFlags2.None;
            }
        }

        public static ViewFlags2 FindHighest(this ViewFlags2 flags)
        {
            var flop = ViewFlags2.OptionE;

            // Mirror of FindLowest, starting at OptionE. Example: OptionC | OptionE gives OptionE.
            while (flop != 0 && (flop & flags) == 0)
                flop = flop.GetPreviousStep();

            return flop;
        }

        public static ViewFlags2 GetNextStep(this ViewFlags2 step)
        {
            switch (step)
            {
                case ViewFlags2.OptionA:
                    return ViewFlags2.OptionB;
                case ViewFlags2.OptionB:
                    return ViewFlags2.OptionC;
                case ViewFlags2.OptionC:
                    return ViewFlags2.OptionD;
                case ViewFlags2.OptionD:
                    return ViewFlags2.OptionE;
                default:
                    return ViewFlags2.None;
            }
        }

        public static ViewFlags2 GetCumulativeMask(this ViewFlags2 step)
        {
            // Builds from OptionE down until it reaches step. Example: OptionC gives E | D | C. A
            // value that is not a single rung falls through to None.
            var flags = ViewFlags2.OptionE;
            if (step == ViewFlags2.OptionE)
                return flags;

            flags |= ViewFlags2.OptionD;
            if (step == ViewFlags2.OptionD)
                return flags;

            flags |= ViewFlags2.OptionC;
            if (step == ViewFlags2.OptionC)
                return flags;

            flags |= ViewFlags2.OptionB;
            if (step == ViewFlags2.OptionB)
                return flags;

            flags |= ViewFlags2.OptionA;
            if (step == ViewFlags2.OptionA)
                return flags;

            return ViewFlags2.None;
        }

        public static int GetStepCount(this ViewFlags2 step)
        {
            // Counts grow by a factor of 3 per rung from OptionE (1) down to OptionA (81).
            // Anything else gives 0.
            switch (step)
            {
                case ViewFlags2.OptionD:
                    return 3;
                case ViewFlags2.OptionC:
                    return 9;
                case ViewFlags2.OptionB:
                    return 27;
                case ViewFlags2.OptionA:
                    return 81;
                case ViewFlags2.OptionE:
                    return 1;
                default:
                    return 0;
            }
        }

        public static double DbToLinear(this s4si.GainValue value, s4si.GainValue reference, int minimum)
        {
            var attenuation = value.GetMaxAttenuation(reference, minimum);
            // Treats the dB figure as a power ratio, 10^(dB/10). Example: −20 dB gives 0.01. With
            // minimum −60, a level of −80 is raised to −60 and gives 1e-6.
            return System.Math.Pow(10, 0.1 * attenuation);
        }

        public static double GetMaxAttenuation(this s4si.GainValue value, s4si.GainValue reference, int minimum)
        {
            var level = new s4si.DecibelLevel(value, reference);
            // minimum acts as a floor on the dB level relative to reference.
            return System.Math.Max(minimum, level.Level);
        }

        internal static IEnumerable<Point3D> ToPoints(this IEnumerable<Sample> samples)
        {
            // Select is lazy, so the positions are read only when the result is enumerated.
            return samples.Select(sample => ToPoint(sample.Position));
        }

        /// <summary>
        /// Copies X, Y and Z from the Paths point into the Point3D type the callers use.
        /// </summary>
        private static Point3D ToPoint(Paths.Point3D vector)
        {
            return new Point3D(vector.X, vector.Y, vector.Z);
        }
    }
}
