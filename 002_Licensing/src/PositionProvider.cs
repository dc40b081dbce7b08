/*
 * Computes a 3D bounding box for a panel model once, in the constructor, from the start and end
 * points of every cell in every frame; later changes to the model do not update Info. If the model
 * has no cells, the box is built around the layout's position origin alone.
 */
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;

namespace Licensing;

internal class PositionProvider : IDisplayInfo
{
    private BoundingBox3D info;

    public PositionProvider(IPanelModel soundSource)
    {
        Info = CreateFace(soundSource);
    }

    public BoundingBox3D Info
    {
        get => info;
        private set => info = value;
    }

    private static BoundingBox3D CreateFace(IPanelModel soundSource)
    {
        var cornerPoints = GetCornerPoints(soundSource);

        if (!cornerPoints.Any())
            return new BoundingBox3D(new[] { soundSource.Layout.Position.Origin });

        return new BoundingBox3D(cornerPoints.Select(ToVector));
    }

    private static Vector3 ToVector(Point3D point)
    {
        return new Vector3(point.X, point.Y, point.Z);
    }

    private static List<Point3D> GetCornerPoints(IPanelModel soundSource)
    {
        var cornerPoints = new List<Point3D>();

        foreach (var child in soundSource.Frames)
        {
            cornerPoints.AddRange(GetCornerPoints(soundSource, child));
        }

        return cornerPoints;
    }

    private static IEnumerable<Point3D> GetCornerPoints(IPanelModel soundSource, IFrameSource frame)
    {
        // Each cell adds two points, each passed first through the frame's Body.Inverse and then
        // through the panel's Layout.Inverse, in that order.
        return frame.Cells
            .SelectMany(cell => new[]
            {
                (Point3D)soundSource.Layout.Inverse(frame.Body.Inverse(cell.Start)),
                (Point3D)soundSource.Layout.Inverse(frame.Body.Inverse(cell.End))
            });
    }
}
