/*
 * Formats a 3D point or 2D coordinates as a string, each either with or without a double value.
 */
namespace Licensing
{
    internal interface ILabelFormatter
    {
        string FormatPointWithValue(s4co.Point3D point, double value);
        string FormatCoordinatesWithValue(s4co.Point2D point, double value);
        string FormatPoint(s4co.Point3D point);
        string FormatCoordinates(s4co.Point2D point);
    }
}
