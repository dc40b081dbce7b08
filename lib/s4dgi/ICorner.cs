namespace s4dgi
{
    /// <summary>
    /// A corner of a mesh triangle: its vertex index and position and the brushes of its two sides.
    /// </summary>
    public interface ICorner
    {
        int Index { get; }

        s4co.Point3D Point { get; }

        Brush FrontColors { get; }

        Brush BackColors { get; }
    }
}
