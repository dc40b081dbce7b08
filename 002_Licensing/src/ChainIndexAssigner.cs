/*
 * Sets the Index of every candidate in a search context by walking from each candidate through its
 * Parent links until null. Reset is called on the context once all chains are done. One strategy
 * zeroes every index. Another picks, for every box, the coefficient nearest a target just beyond
 * half its span. A third aims at 0 for the first half of a chain and at that span-based target for
 * the rest.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using s4soas;

namespace Licensing {
    internal class ChainIndexAssigner {
        internal static void ResetAll( ISearchContext source ) //zero rotation
        {
            foreach ( var system in source.Candidates ) {
                ResetChain( system );
            }
            source.Reset();
        }

        private static void ResetChain( ICandidate box ) {
            // The do-while touches the starting box before testing, so a null candidate throws.
            do {
                box.Index = 0;
                box = box.Parent;
            } while ( box != null );
        }

        internal static void AssignNearestAll( ISearchContext source ) //flat curvature
        {
            foreach ( var system in source.Candidates ) {
                AssignFlatChain( system );
            }
            source.Reset();
        }

        private static void AssignFlatChain( ICandidate box ) {
            do {
                //Just take an angle larger than the range covered by the vertical angles in order to obtain a flat splay.
                double desiredVerticalAngle = 0.5*(box.Coefficients.Last() - box.Coefficients.First()) + 0.001;
                box.Index = FindNearestIndex( box.Coefficients, desiredVerticalAngle );
                box = box.Parent;
            } while ( box != null );
        }

        internal static void AssignHalfAll( ISearchContext source ) //curvature only in the upper half
        {
            foreach ( var system in source.Candidates ) {
                AssignHalfChain( system );
            }
            source.Reset();
        }

        private static void AssignHalfChain( ICandidate box ) {
            int boxCount = CountBoxes( box );
            int count = 0;
            do {
                double desiredVerticalAngle;
                // Counting starts at the given box. A chain of 5 gives Floor(2.5) = 2, so the
                // first two boxes aim at 0.0 and the other three at the span-based angle.
                if ( count < Math.Floor( 0.5*boxCount ) ) {
                    desiredVerticalAngle = 0.0;
                } else {
                    desiredVerticalAngle = 0.5*(box.Coefficients.Last() - box.Coefficients.First()) + 0.001;
                }
                box.Index = FindNearestIndex( box.Coefficients, desiredVerticalAngle );
                count++;
                box = box.Parent;
            } while ( box != null );
        }

        private static int CountBoxes( ICandidate box ) {
            int boxCount = 0;
            do {
                boxCount++;
                box = box.Parent;
            } while ( box != null );
            return boxCount;
        }

        /// <summary>
        /// The strict comparison keeps the first of equally close entries. An empty list returns
        /// -1.
        /// </summary>
        private static int FindNearestIndex( IList<double> angles, double desiredAngle ) {
            int newEnabledIndex = -1;
            double smallestDifference = double.MaxValue;
            for ( int i = 0; i < angles.Count; i++ ) {
                double absoluteDifference = Math.Abs( angles[ i ] - desiredAngle );
                Debug.Assert( !double.IsNaN( absoluteDifference ) );
                if ( absoluteDifference < smallestDifference ) {
                    smallestDifference = absoluteDifference;
                    newEnabledIndex = i;
                }
            }

            return newEnabledIndex;
        }
    }
}
