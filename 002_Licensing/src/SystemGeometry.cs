/*
 * Builds world-space outline points and bounding rectangles for several kinds of sound source.
 * Each point-producing entry point first derives a position-and-orientation transform from the
 * source's start and end data in CreateConnector, then maps the source's local outline points
 * through its Inverse. Chained sources, the track and the line array, are walked element by
 * element: an accumulated angle rotates each element, and each element's end point, mapped through
 * the base transform, becomes the next element's origin. Point sequences other than the
 * single-point fallback are produced lazily, so their points are transformed only as the caller
 * enumerates them.
 */
using System.Collections.Generic;
using System.Linq;
using eaba;
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using s4sogll;

namespace Licensing
{
    internal static class SystemGeometry
    {
        public static SurfaceGeometry GetBounds( this ISoundSourceItem source
                                               , double                marginX = 0.0
                                               , double                marginY = 0.0 )
        {
            // The keys are materialized once because four separate Min/Max passes follow; an empty
            // key set makes Min throw InvalidOperationException.
            Point3D[] points   = source.GetKeys().ToArray();

            // The rectangle lies in the X–Z plane: Z supplies the 2D Y axis, and each margin
            // widens both sides. For example, X keys 2 and 5 with marginX 1 give an X range of 1
            // to 6.
            double bottomLeftX = points.Min( point => point.X ) - marginX;
            double topRightX   = points.Max( point => point.X ) + marginX;
            double topRightY   = points.Max( point => point.Z ) + marginY;
            double bottomLeftY = points.Min( point => point.Z ) - marginY;

            return new SurfaceGeometry( new Point2D( bottomLeftX, bottomLeftY )
                                      , new Point2D( topRightX, topRightY ) );
        }

        public static IEnumerable<Point3D> GetSystemPoints( BoxArrayModel model )
        {
            // The model's own start and end data position every element sample of its project.
            var matrix = CreateConnector( model );

            return GetSamplePoints( model.GllProject.Definition.Elements, matrix );
        }

        public static IEnumerable<Point3D> GetComponentPoints( LoudspeakerSource source )
        {
            var matrix = CreateConnector( source );

            // The owner must be a PlainSystemItem, or the cast throws InvalidCastException; the
            // mesh comes from the array type found under this source's title.
            return TransformPoints( EnumerateItems( ((PlainSystemItem)source.Owner).SystemData.Content.ArrayTypes.Find( source.Title ).Mesh.Points )
                                  , matrix );
        }

        public static IEnumerable<Point3D> GetPointsByType( ExternalSourceAdapter source )
        {
            var matrix = CreateConnector( source );

            // Loudspeaker and cluster outlines are moved as one rigid shape, and line arrays are
            // chained element by element; any other system type yields only the source's end
            // position, untransformed.
            switch ( source.Owner.SystemType )
            {
                case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
                    return TransformPoints( EnumerateItems( source.Loudspeaker.Definition.Sample.Definition.Outline.Points ), matrix );
                case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
                    return GetClusterPoints( source.Cluster
                                           , matrix );
                case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
                    return GetLineArrayPoints( source.Linearray
                                             , matrix );
                default:
                    return GetPositionPoints( source );
            }
        }

        public static IEnumerable<Point3D> EnumerateOutlinePoints( IEditableSoundSource source )
        {
            PositionOrientation2 transformationMatrix = CreateConnector( source );

            // The current track's anchors are emitted first, each mapped through the source
            // transform.
            foreach ( Point3D point in source.Track.Current.Anchors
                                             .Select( vector => new s3.Point3D( vector.X, vector.Y, vector.Z ) )
                                             .Select( modelPoint => TransformPoint( transformationMatrix, modelPoint ) ) )
            {
                yield return point;
            }

            // Center point
            s3.Point3D centerPoint = new s3.Point3D( source.Track.Current.End.X, source.Track.Current.End.Y, source.Track.Current.End.Z );
            // The chain starts at the track end, mapped through the source transform, and the
            // elements are laid out from there.
            Point3D    origin      = transformationMatrix.Inverse( GeometryExtensions.ToRotatedVector( centerPoint ) );

            double currentElevation = 0.0;

            // Only the first Track.Index elements are laid out, which need not be all of Items.
            for ( int i = 0; i < source.Track.Index; ++i )
            {
                SpeakerElement loudspeaker = source.Track.Items[ i ];

                IPatchMarker cartesianLoudspeaker = source.Track.Segments[ i ];
                var          sizeOfTheLys         = cartesianLoudspeaker.Position;

                // Each segment's position value adds to a running elevation, so element i is
                // rotated by the sum over segments 0..i; values 2 and 3 give 2 and then 5.
                currentElevation += sizeOfTheLys.Value;

                // The rotation is about the Y axis by the accumulated elevation and is then
                // composed with the source orientation, so each element tilts relative to the
                // whole source.
                Rotation matrix2
                    = new Rotation( new Point3D( 0.0, 1.0, 0.0 )
                                             , currentElevation );
                matrix2.Compose( transformationMatrix.Orientation );

                PositionOrientation2 transformationMatrix2
                    = new PositionOrientation2 
                      (
                       matrix2,
                       new Translation( origin )
                      );

                int pointCount = loudspeaker.Output.Kind.Points.Count;

                for ( int j = 0; j < pointCount; ++j )
                {
                    s3.Point3D pageAreaPoint = loudspeaker.Output.Kind.Points[ j ].Position;

                    yield return transformationMatrix2.Inverse( GeometryExtensions.ToRotatedVector( pageAreaPoint ) );
                }

                s3.Point3D endPoint = new s3.Point3D( loudspeaker.End.X, loudspeaker.End.Y, loudspeaker.End.Z );

                // The next element's origin is this element's end point mapped through the base
                // source transform, not through this element's rotated transform.
                origin = transformationMatrix.Inverse( GeometryExtensions.ToRotatedVector( endPoint ) );
            }
        }

        public static IEnumerable<s3.Point3D> EnumerateItems( this ItemCollection items )
        {
            for ( int i = 0; i < items.Count; ++i )
            {
                yield return items[ i ].Position;
            }
        }
       
        #region Helpers

        private static IEnumerable<Point3D> GetPositionPoints( ISoundSourceItem source )
        {
            // Fallback for unhandled system types: a single point at the end position, with no
            // transform applied.
            return new[]
                   {
                       new Point3D( source.End.X   // X
                                  , source.End.Y   // Y
                                  , source.End.Z ) // Z
                   };
        }

        private static IEnumerable<Point3D> TransformPoints( IEnumerable<s3.Point3D> points
                                                           , IScene       transform )
        {
            // Every point is turned into a rotated vector, mapped through the transform's Inverse,
            // and cast to Point3D.
            return points.Select( audienceAreaPoint => (Point3D)transform.Inverse( GeometryExtensions.ToRotatedVector( audienceAreaPoint ) ) );
        }

        private static IEnumerable<Point3D> GetLineArrayPoints( LinearraySource lineArray
                                                              , PositionOrientation2 transform )
        {
            // The rigging frame outline is emitted first, under the base transform alone.
            ItemCollection loudspeakers = lineArray.Definition.Layout.Rigging.Frame.Outline.Points;

            for ( int i = 0; i < loudspeakers.Count; ++i )
            {
                s3.Point3D point = loudspeakers[ i ].Position;

                yield return transform.Inverse( GeometryExtensions.ToRotatedVector( point ) );
            }

            s3.Point3D anchorPoint = lineArray.Definition.Layout.Rigging.Frame.Anchor;
            // The first element hangs from the frame anchor.
            Point3D    origin      = transform.Inverse( GeometryExtensions.ToRotatedVector( anchorPoint ) );

            double verticalSplayAngles = 0.0;

            for ( int i = 0; i < lineArray.Definition.Layout.Elements.Count; ++i )
            {
                var flownArray = lineArray.Definition.Layout.Elements[ i ];
                
                // Splay angles accumulate, and the negated total becomes the third Euler angle;
                // splays of 0.1 and 0.2 rad give the first two elements -0.1 and -0.3 rad.
                verticalSplayAngles += lineArray.Definition.Layout.Elements[ i ].SplayAngleRad;
                Paths.Rotation rotation  = Paths.OrientationMath.FromEulerAngles( 0.0, 0.0, -verticalSplayAngles );

                rotation.Compose( transform.Orientation );

                PositionOrientation2 elementTransform = new PositionOrientation2( rotation, 
                                                                        new Translation( origin ) );

                int pointCount = flownArray.Definition.Outline.Points.Count;

                for ( int j = 0; j < pointCount; ++j )
                {
                    s3.Point3D elementPoint = flownArray.Definition.Outline.Points[ j ].Position;

                    yield return elementTransform.Inverse( GeometryExtensions.ToRotatedVector( elementPoint ) );
                }

                s3.Point3D endPoint = flownArray.Definition.EndPoint;

                // As in the track walk, the next origin is the element's end point mapped through
                // the base transform.
                origin = transform.Inverse( GeometryExtensions.ToRotatedVector( endPoint ) );
            }
        }

        private static IEnumerable<Point3D> GetClusterPoints( ClusterSource     cluster
                                                            , IScene transform )
        {
            return GetSamplePoints( cluster.Definition.Elements
                                  , transform );
        }

        /// <summary>
        /// Each sample is only translated to its transformed position; the default
        /// Rotation adds no rotation of its own.
        /// </summary>
        private static IEnumerable<Point3D> GetSamplePoints( IEnumerable<TimedSample> samples
                                                           , IScene        transform )
        {
            foreach ( TimedSample sample in samples )
            {
                // Sample positions are converted with ToVector, whereas the outline points below
                // use ToRotatedVector.
                Point3D         origin          = transform.Inverse( GeometryExtensions.ToVector( sample.Position ) );
                PositionOrientation2 sampleTransform = new PositionOrientation2( new Rotation(), 
                                                                       new Translation( origin ) );

                for ( int i = 0; i < sample.Definition.Outline.Points.Count; ++i )
                {
                    ItemLayer layer = sample.Definition.Outline.Points[ i ];

                    yield return sampleTransform.Inverse( GeometryExtensions.ToRotatedVector( layer.Position ) );
                }
            }
        }

        private static PositionOrientation2 CreateConnector( ISoundSourceItem source )
        {
            // The translation comes from End, and the orientation from Start's horizontal,
            // vertical and rotation angles in degrees, turned into a frame and rotated
            // counter-clockwise.
            var positionOfPatch = source.End;
            var offset          = source.Start;

            Translation translationOfPoints
                = new Translation( new Point3D( positionOfPatch.X, positionOfPatch.Y, positionOfPatch.Z ) );

            return new PositionOrientation2
                (
                 GeometryExtensions.RotateFrameCcw( GeometryExtensions.ToFrame
                                (
                                 new global::Geometry.HorVerRotation
                                     (
                                      offset.Horizontal.Degrees,
                                      offset.Vertical.Degrees,
                                      offset.Rotation.Degrees
                                     )
                                ) )
                 , translationOfPoints
                );
        }

        private static Point3D TransformPoint( IScene transform
                                             , s3.Point3D        point )
        {
            return transform.Inverse( GeometryExtensions.ToRotatedVector( point ) );
        }

        #endregion
    }
}
