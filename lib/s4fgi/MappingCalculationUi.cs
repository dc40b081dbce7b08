using System;

namespace s4fgi
{
    public interface MappingCalculationUi
    {
        event Action Cancelled;
        event Action Finished;
        void SetImage(System.Drawing.Bitmap image, double width, double height, S4.Core.Point2D sectionMax, S4.Core.Point2D foreground, S4.Core.Point2D background, S4.Core.Point2D border);
        void ShowEditor();
        void CloseEditor();
        bool HasImage { get; }
        System.Drawing.Bitmap Image { get; }
        double ImageScale { get; }
        double HeightMeters { get; }
        S4.Core.Point2D Position { get; }
        S4.Core.Point2D PointA { get; }
        S4.Core.Point2D PointB { get; }
    }
}
