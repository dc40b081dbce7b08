/*
 * Validates a list of box names and splay angles, runs a FrameAnalyzer over them and returns the
 * resulting Coordinates as a Position.
 */
using System.Collections.Generic;
using System.Linq;

namespace Geometry
{
    internal static class SplayCalculator
    {
        public static Position Calculate(IEnumerable<string> boxes, IEnumerable<double> splayAngles, InterpolationMode flybarType, double load, ResolutionLevel resolution, SmoothingMode firstBoxPosition)
        {
            // Each Count call enumerates the sequence anew; boxes and angles must pair one to one.
            if (boxes.Count<string>() != splayAngles.Count<double>())
            {
                throw new System.ArgumentException("Box count and splay angle count do not match.");
            }
            if (boxes.Count<string>() < 2)
            {
                throw new System.ArgumentException("At least 2 boxes needed.");
            }
            // Only the Default flybar type and the None first-box position are accepted; anything
            // else throws.
            if (flybarType != InterpolationMode.Default)
            {
                throw new System.ArgumentException("Flybar type not supported yet.");
            }
            if (firstBoxPosition != SmoothingMode.None)
            {
                throw new System.ArgumentException("First box position not supported yet.");
            }
            int pickPoints;
            // Low resolution uses one pick point; every other level uses two.
            if (resolution != ResolutionLevel.Low)
            {
                pickPoints = 2;
            }
            else
            {
                pickPoints = 1;
            }
            FrameAnalyzer analyzer = new FrameAnalyzer();
            Coordinates coordinates = analyzer.Analyze(boxes.Count<string>(), boxes.ToArray<string>(), splayAngles.ToArray<double>(), 1, load, pickPoints, 1.0);
            // The Position constructor swaps the X and Z values of the analyzer's result.
            return new Position(coordinates);
        }
    }
}
