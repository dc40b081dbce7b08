using Dsp;

namespace Dsp
{
    /// <summary>
    /// Callback for each visited point.
    /// </summary>
    public interface IVisitor
    {

        void Visit(Point3D point);
    }
}
