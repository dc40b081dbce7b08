using System.Collections.Generic;
using System.Linq;
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;

namespace Licensing;

internal class PositionProvider : IDisplayInfo
{
    private fwoq info;

    public PositionProvider(IPanelModel soundSource)
    {
        Info = CreateFace(soundSource);
    }

    public fwoq Info
    {
        get => info;
        private set => info = value;
    }

    private static fwoq CreateFace(IPanelModel soundSource)
    {
        var cornerPoints = GetCornerPoints(soundSource);

        if (!cornerPoints.Any())
            return new fwoq(new[] { soundSource.Layout.jtlt.wqcm });

        return new fwoq(cornerPoints);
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
        return frame.Cells
            .SelectMany(cell => new[]
            {
                soundSource.Layout.ymyp(frame.Body.ymyp(cell.mrcs)),
                soundSource.Layout.ymyp(frame.Body.ymyp(cell.mrct))
            });
    }
}
