using System.Drawing;

namespace S4.Report
{
    /// <summary>
    /// An image with a caption; the scale is the share of the available width it takes.
    /// </summary>
    public class ReportImage : ReportItem
    {
        public ReportImage(Image image, string caption, float scale = 1f)
        {
            Image = image;
            Caption = caption ?? "";
            Scale = scale;
        }

        public Image Image { get; private set; }

        public string Caption { get; private set; }

        public float Scale { get; private set; }
    }
}
