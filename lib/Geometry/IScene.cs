using System;

namespace Geometry
{
    /// <summary>
    /// A body's pose in space as 002 reads it (a frame source's Body, a scene's origin; 014's
    /// PositionOrientation2): its shift and turn, the mapping of its
    /// points to the parent's (Inverse) and back (Forward), and Changed when it moves.
    /// </summary>
    public interface IScene : ITransformable
    {
        Translation Position { get; }

        Rotation Orientation { get; }

        event Action Changed;
    }
}
