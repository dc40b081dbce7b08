/*
 * Receives Point3D values one at a time through Visit.
 */
using s3;

namespace s3
{
    public interface IVisitor
    {

        void Visit(Point3D point);
    }
}
