using System;
using System.Collections.Generic;

namespace Geometry
{
    /// <summary>
    /// Rigging statics of a flown line array in its vertical plane. The cabinets hang one below the
    /// other from a flybar: each joint has a front hinge and a rear splay link, and the flybar hangs
    /// from one pick point (above the centre of gravity) or from two (front and rear). Every link
    /// carries the weight of what hangs below it, split by the moments about the front hinge.
    /// </summary>
    internal class FrameAnalyzer
    {
        private const double Gravity = 9.81;

        /// <summary>
        /// Mechanical data of one cabinet type: mass in kg, height and depth of its rigging points
        /// in m, and the breaking load of its front and rear links in N. The statics engine's own
        /// cabinet and flybar tables are not in the tree: the values below are assumed.
        /// </summary>
        private class CabinetData
        {
            public double Mass, Height, Depth, FrontStrength, RearStrength;
        }

        private static readonly Dictionary<string, CabinetData> Cabinets = new Dictionary<string, CabinetData>
        {
            { "HDL50-A", new CabinetData { Mass = 44.0, Height = 0.36, Depth = 0.53, FrontStrength = 40000.0, RearStrength = 25000.0 } },
        };

        /// <summary>
        /// Flybar types: mass in kg, distance of its rear pick point behind the front one in m, and
        /// the breaking load of each pick point in N.
        /// </summary>
        private static readonly Dictionary<int, double[]> Flybars = new Dictionary<int, double[]>
        {
            { 1, new[] { 30.0, 0.9, 60000.0 } },
        };

        /// <summary>
        /// count cabinets of the given types with the splay angles (degrees) between them hang from
        /// the flybar; tilt is the angle of the top cabinet above the horizontal (degrees),
        /// pickPoints 1 or 2, and loadFactor scales all weights. The result holds the smallest
        /// safety factor of all links and pick points in Z, the front pick load (kg) in Y and the
        /// rear pick load (kg) in X; with one pick point it carries all in Y.
        /// </summary>
        public Coordinates Analyze(int count, string[] types, double[] splayAngles, int flybarType, double tilt, int pickPoints, double loadFactor)
        {
            if (count < 1 || types.Length < count || splayAngles.Length < count - 1)
            {
                throw new ArgumentException("Cabinet types and splay angles do not match the cabinet count.");
            }
            if (!Flybars.ContainsKey(flybarType))
            {
                throw new ArgumentException("Unknown flybar type " + flybarType + ".");
            }
            if (pickPoints != 1 && pickPoints != 2)
            {
                throw new ArgumentException("One or two pick points are supported.");
            }
            var cabinets = new CabinetData[count];
            for (int i = 0; i < count; i++)
            {
                if (!Cabinets.TryGetValue(types[i], out cabinets[i]))
                {
                    throw new ArgumentException("Unknown cabinet type " + types[i] + ".");
                }
            }

            // Top front rigging point of each cabinet, its aiming direction and its centre of gravity.
            var top = new Vector2[count + 1];
            var forward = new Vector2[count];
            var weight = new double[count];
            var centre = new Vector2[count];
            double aim = tilt * Math.PI / 180.0;
            top[0] = Vector2.Zero();
            for (int i = 0; i < count; i++)
            {
                if (i > 0) { aim -= splayAngles[i - 1] * Math.PI / 180.0; }
                forward[i] = new Vector2(Math.Cos(aim), Math.Sin(aim));
                Vector2 down = new Vector2(Math.Sin(aim), -Math.Cos(aim));
                top[i + 1] = top[i] + down * cabinets[i].Height;
                centre[i] = top[i] + down * (cabinets[i].Height / 2) - forward[i] * (cabinets[i].Depth / 2);
                weight[i] = cabinets[i].Mass * Gravity * loadFactor;
            }

            // Joint i holds cabinets i..count-1 at the front hinge top[i] and the rear link behind it.
            double safety = double.MaxValue;
            double below = 0, moment = 0;
            for (int i = count - 1; i >= 0; i--)
            {
                below += weight[i];
                moment += weight[i] * centre[i].X;
                double arm = -cabinets[i].Depth * forward[i].X;
                double rear = (moment - below * top[i].X) / arm;
                double front = below - rear;
                safety = Math.Min(safety, Safety(cabinets[i].FrontStrength, front));
                safety = Math.Min(safety, Safety(cabinets[i].RearStrength, rear));
            }

            double[] flybar = Flybars[flybarType];
            double flybarWeight = flybar[0] * Gravity * loadFactor;
            double total = below + flybarWeight;
            // The flybar's own weight acts halfway between its pick points.
            double totalMoment = moment + flybarWeight * (-flybar[1] / 2 * forward[0].X);
            var result = new Coordinates();
            if (pickPoints == 1)
            {
                result.Y = total / Gravity;
                safety = Math.Min(safety, Safety(flybar[2], total));
            }
            else
            {
                double rearPick = totalMoment / (-flybar[1] * forward[0].X);
                double frontPick = total - rearPick;
                result.X = rearPick / Gravity;
                result.Y = frontPick / Gravity;
                safety = Math.Min(safety, Math.Min(Safety(flybar[2], frontPick), Safety(flybar[2], rearPick)));
            }
            result.Z = safety;
            return result;
        }

        /// <summary>
        /// Breaking load over the force on the link; a link that carries nothing is not at risk.
        /// </summary>
        private static double Safety(double strength, double force)
        {
            return force == 0 ? double.MaxValue : strength / Math.Abs(force);
        }
    }
}
