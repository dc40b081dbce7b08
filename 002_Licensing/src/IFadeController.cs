/*
 * Shows a 3D point or a 2D point, either with or without a value, and clears the display; its four
 * show methods match ILabelFormatter's four format methods by point type and value.
 */
namespace Licensing
{
    internal interface IFadeController
    {
        void ShowPointWithValue(s4co.Point3D point, double value);
        void ShowPoint2DWithValue(s4co.Point2D point, double value);
        void ShowPoint(s4co.Point3D point);
        void ShowPoint2D(s4co.Point2D point);
        void Clear();
    }
}
