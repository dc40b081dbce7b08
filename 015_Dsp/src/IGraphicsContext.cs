/*
 * Declares the drawing surface that IPainter paints on: lines, points, rectangles, ellipses and
 * text in double coordinates. Most shapes and text have overloads taking an RgbColor or a
 * System.Drawing pen, and ellipses can also be filled with a brush. Text measurement is provided
 * for layout.
 */
using s3;

namespace s3
{
    public interface IGraphicsContext
    {

        /// <summary>
        /// A line is given by two Bounds values rather than by coordinates.
        /// </summary>
        void DrawLine(Bounds from, Bounds to);

        void DrawPoint(RgbColor color, double x, double y);

        void DrawPoint(System.Drawing.Pen pen, double x, double y);

        void DrawRectangle(RgbColor color, double x, double y, double width, double height);

        void DrawRectangle(System.Drawing.Pen pen, double x, double y, double width, double height);

        void FillRectangle(RgbColor color, double x, double y, double size);

        void DrawEllipse(RgbColor color, double x, double y, double width, double height);

        void DrawEllipse(System.Drawing.Pen pen, double x, double y, double width, double height);

        void FillEllipse(System.Drawing.Brush brush, double x, double y, double width, double height);

        void DrawText(RgbColor color, double x, double y, string text, System.Drawing.Font font);

        /// <summary>
        /// These overloads add horizontal and vertical anchoring; MeasureTextWidth and
        /// MeasureTextHeight give the sizes needed to place text without them.
        /// </summary>
        void DrawText(RgbColor color, double x, double y, string text, System.Drawing.Font font, HorizontalAlign horizontalAlign, VerticalAlign verticalAlign);

        void DrawText(System.Drawing.Pen pen, double x, double y, string text, System.Drawing.Font font, HorizontalAlign horizontalAlign, VerticalAlign verticalAlign);

        double MeasureTextWidth(string text, System.Drawing.Font font);

        double MeasureTextHeight(string text, System.Drawing.Font font);
    }
}
