/*
 * Handles position messages for a dragged sound source, either snapping it onto another source
 * whose bounding box it would overlap or placing it freely. The constructor records its own
 * bounding box, every other source with its box, a height adjuster, and the source's orientation
 * and position. Each Post shifts the own box by the distance from that recorded position to the
 * target and picks among the overlapping candidates. It then sets roll, origin and height in that
 * order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Licensing {
    internal class SoundSourceSnapper: IMessageSink2 {
        public const double SnapTolerance = 0.001;
        private readonly IPanelModel soundSource;
        private readonly IDisplayInfoFactory displayInfoFactory;
        private readonly IDeltaApplier heightAdjuster;
        private readonly IEnumerable<SnapCandidate> candidates;
        private readonly Paths.BoundingBox3D ownBox;
        private readonly Paths.PositionOrientation2 connector;

        public SoundSourceSnapper( IPanelModel soundSource, IObservableSeries<IPanelModel> soundSources, IDisplayInfoFactory displayInfoFactory, IDeltaApplierFactory deltaApplierFactory ) {
            this.soundSource = soundSource;
            this.displayInfoFactory = displayInfoFactory;
            this.heightAdjuster = deltaApplierFactory.CreateDeltaApplier( soundSource );
            this.ownBox = this.displayInfoFactory.CreateDisplayInfo( soundSource ).Info;
            // Except drops the dragged source itself, and ToList evaluates the candidates and
            // their boxes once here rather than on every Post.
            IEnumerable<IPanelModel> others = soundSources.Items.Except( new IPanelModel[] { soundSource } );
            this.candidates = others.Select( this.CreateCandidate ).ToList();
            this.connector = new Paths.PositionOrientation2( soundSource.Layout.Orientation, soundSource.Layout.Position );
        }

        public void Post( EventRunner.Point3D position ) {
            SnapCandidate candidate = this.FindSnapCandidate( position );
            if ( candidate != null ) {
                this.SnapOnto( candidate );
                return;
            }
            this.MoveFree( position );
        }

        private IEnumerable<SnapCandidate> FindOverlapping( EventRunner.Point2D offset ) {
            return this.candidates.Where( candidate => Overlaps( offset, candidate.Box, this.ownBox ) );
        }

        private static bool Overlaps( EventRunner.Point2D offset, Paths.BoundingBox3D candidateBox, Paths.BoundingBox3D ownBox ) {
            // Touching edges count as overlap because the tests are strict. A candidate MinX of 10
            // against an own MaxX of 8 shifted by 2 is not rejected; shifted by 1 it is.
            if ( candidateBox.MinX > ownBox.MaxX + offset.X || candidateBox.MaxX < ownBox.MinX + offset.X ) {
                return false;
            }
            if ( candidateBox.MinY > ownBox.MaxY + offset.Y || candidateBox.MaxY < ownBox.MinY + offset.Y ) {
                return false;
            }
            return true;
        }

        private static EventRunner.Point2D GetPosition( IPanelModel source ) {
            return new EventRunner.Point2D( source.Layout.Position.MinX, source.Layout.Position.MaxX );
        }

        private void MoveFree( EventRunner.Point3D position ) {
            this.ApplyOrientation( this.connector.Orientation );
            this.SetPosition( position );
            // Runs after SetPosition because the adjuster rewrites the Z of the new origin.
            // Passing 0 gives a Z of Position.Tolerance minus the own box's MinZ.
            this.heightAdjuster.ApplyIncrease( 0d );
        }

        private void SnapOnto( SnapCandidate candidate ) {
            this.ApplyOrientation( candidate.Source.Layout.Orientation );
            EventRunner.Point3D position = candidate.Source.Layout.Position.Origin;
            this.SetPosition( position );
            // Passing the candidate box's MaxZ sets Z to that MaxZ plus Position.Tolerance minus
            // the own box's MinZ.
            this.heightAdjuster.ApplyIncrease( candidate.Box.MaxZ );
        }

        private SnapCandidate FindSnapCandidate( EventRunner.Point3D target ) {
            // ToArray fixes the overlap result, so the later checks do not re-run the Where
            // filter.
            IEnumerable<SnapCandidate> overlapping = this.FindOverlapping( new EventRunner.Point2D( target.X, target.Y ) - new EventRunner.Point2D( this.connector.Position.MinX, this.connector.Position.MaxX ) ).ToArray();
            if ( !overlapping.Any() ) {
                return null;
            }
            SnapCandidate highest = SelectHighest( overlapping );
            // The highest candidate always passes its own filter, so topmost has at least one
            // entry. Example: heights 3.0 and 2.9995 both stay (2.9995 > 2.999) and the nearer one
            // wins, while 2.998 would be dropped.
            List<SnapCandidate> topmost = FilterByHeight( overlapping, highest.Box.MaxZ );
            if ( topmost.Count <= 1 ) {
                return highest;
            }
            return SelectNearest( topmost, new EventRunner.Point2D( target.X, target.Y ) );
        }

        private static SnapCandidate SelectNearest( List<SnapCandidate> candidates, EventRunner.Point2D origin ) {
            // Distance runs from the candidate's (MinX, MaxX) point to the target's X and Y.
            return Validation.EnumerableExtensions.MinBy<SnapCandidate, double>( candidates, candidate => (GetPosition( candidate.Source ) - origin).Length );
        }

        private static List<SnapCandidate> FilterByHeight( IEnumerable<SnapCandidate> candidates, double height ) {
            return candidates.Where( candidate => candidate.Box.MaxZ > height - SnapTolerance ).ToList();
        }

        private static SnapCandidate SelectHighest( IEnumerable<SnapCandidate> candidates ) {
            return Validation.EnumerableExtensions.MaxBy<SnapCandidate, double>( candidates, candidate => candidate.Box.MaxZ );
        }

        private void SetPosition( EventRunner.Point3D position ) {
            this.soundSource.Layout.Position.Origin = position;
        }

        private void ApplyOrientation( Paths.Rotation operation ) {
            Paths.RotationDecomposer builder = new Paths.RotationDecomposer();
            Paths.EulerAngles current = builder.DecomposeRotation( this.soundSource.Layout.Orientation );
            // Only the roll comes from the given rotation; the source keeps its current pitch and
            // yaw. The orientation object is assigned in place.
            this.soundSource.Layout.Orientation.Assign( builder.ComposeRotation( builder.DecomposeRotation( operation ).Roll, current.Pitch, current.Yaw ) );
        }

        private SnapCandidate CreateCandidate( IPanelModel source ) {
            return new SnapCandidate( source, this.displayInfoFactory.CreateDisplayInfo( source ).Info );
        }

        /// <summary>
        /// Pairs a candidate source with the bounding box taken for it when the snapper was built.
        /// </summary>
        private class SnapCandidate {
            private IPanelModel source;
            private Paths.BoundingBox3D box;

            public SnapCandidate( IPanelModel source, Paths.BoundingBox3D box ) {
                this.Source = source;
                this.Box = box;
            }

            public IPanelModel Source {
                get { return this.source; }
                private set { this.source = value; }
            }

            public Paths.BoundingBox3D Box {
                get { return this.box; }
                private set { this.box = value; }
            }
        }
    }
}
