using System;

namespace s4fgi
{
    public interface MappingCalculationUi
    {
        event Action gvml;
        event Action gvmk;
        void snky(System.Drawing.Bitmap image, double width, double height, S4.Core.Point2D sectionMax, S4.Core.Point2D foreground, S4.Core.Point2D background, S4.Core.Point2D border);
        void snkz();
        void snla();
        bool qsod { get; }
        System.Drawing.Bitmap qsoe { get; }
        double qsof { get; }
        double qsog { get; }
        S4.Core.Point2D qsoh { get; }
        S4.Core.Point2D qsob { get; }
        S4.Core.Point2D qsoc { get; }
    }
}
