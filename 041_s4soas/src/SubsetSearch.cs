/*
 * Picks a coefficient index for every candidate so that PathMath.ComputeError over samples
 * from..to is as low as found. Indices start at each candidate's nearest-to-zero coefficient. A
 * pass then snaps ever longer runs of samples. After that, full passes repeat until no snap
 * reports a change. The lowest-error index set seen is written back at the end.
 */
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using Geometry;
using Frame = Geometry.PlaneWithCoordinateSystem;

namespace s4soas
{
    class SubsetSearch : ISearchAlgorithm
    {
        public void Optimize(ISearchContext auto, List<Vector2> points, Frame lead, int from, int to)
        {
            // Materialized once, so snapshots and the final restore address the same candidates in
            // the same order.
            IList<ICandidate> models = PathMath.FlattenNodes(auto).ToArray();
            InitPhasesToNearestSet(models);

            // The baseline uses the nearest-to-zero starting indices; later results replace it
            // only when their error is strictly lower, so ties keep the earlier snapshot.
            var bestAuto = PathMath.ComputeError(auto, lead, points, from, to);
            int[] bestIndices = new int[models.Count];
            for (int j = 0; j < models.Count; j++)
            {
                bestIndices[j] = models[j].Index;
            }

            bestAuto = GetCostByPhases(auto, points, lead, from, to, bestAuto, models, bestIndices);

            // SnapNodes results are ORed, so the loop ends only after a pass in which every call
            // returns false.
            while (true)
            {
                bool similar = false;
                for(int sample = to; sample>=from; sample--)
                {
                    similar |= PathMath.SnapNodes(auto, sample);
                }
                if (!similar)
                    break;
                
                double newCost = PathMath.ComputeError(auto, lead, points, from, to);
                if(newCost < bestAuto)
                {
                    bestAuto = newCost;
                    for(int j = 0; j<models.Count; j++)
                    {
                        bestIndices[j] = models[j].Index;
                    }
                }
            }

            // Without this, candidates would keep the indices left by the last pass, which may
            // give a higher error than the best snapshot.
            for (int i = 0; i < models.Count; i++)
            {
                models[i].Index = bestIndices[i];
            }
        }

        /// <summary>
        /// For each sample from to down to from, this snaps every sample from to down to that
        /// sample, then measures the error. With from=2 and to=4, the snaps are {4}, then {4,3},
        /// then {4,3,2}. If from &gt; to, bestAuto comes back unchanged.
        /// </summary>
        static double GetCostByPhases(ISearchContext auto, List<Vector2> points, Frame lead, int from, int to, double bestAuto, IList<ICandidate> models, int[] bestIndices)
        {
            for (int sample = to; sample >= from; sample--)
            {
                for(int i = to; i >= sample; i--)
                {   
                    PathMath.SnapNodes(auto, i);
                }
                double newAuto = PathMath.ComputeError(auto, lead, points, from, to);
                if (newAuto < bestAuto)
                {
                    bestAuto = newAuto;
                    for (int j = 0; j < models.Count; j++)
                    {
                        bestIndices[j] = models[j].Index;
                    }
                }
            }

            return bestAuto;
        }

        /// <summary>
        /// The comparison is strict, so the first of several equal magnitudes wins.
        /// </summary>
        private static void InitPhasesToNearestSet(IEnumerable<ICandidate> models)
        {
            foreach (var m in models)
            {
                var best = -1;
                var bestAngle = double.MaxValue;
                for (int i = 0; i < m.Coefficients.Count; i++)
                {
                    if (System.Math.Abs(m.Coefficients[i]) < bestAngle)
                    {
                        bestAngle = System.Math.Abs(m.Coefficients[i]);
                        best = i;
                    }
                }
                m.Index = best;
            }
        }
    }
}
