using System;

namespace BRASATRA.Plugin.PositionOrientation
{
    /// <summary>
    /// Where a source stands and where it points, handed to plug-ins.
    /// </summary>
    public interface IPositionOrientation
    {
        Vector Position { get; set; }
        Quaternion Orientation { get; set; }
        Vector Up { get; }
        Vector Front { get; }

        event Action PositionChanged;
        event Action OrientationChanged;
    }
}
