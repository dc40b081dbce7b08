using System.Collections.Generic;
using System.Drawing;

namespace S4.Report
{
    /// <summary>
    /// The first page of a report: a logo at a scale, a title and lines below it.
    /// </summary>
    public class TitlePage
    {
        public TitlePage(Image logo, float logoScale, string title, List<string> lines)
        {
            Logo = logo;
            LogoScale = logoScale;
            Title = title ?? "";
            Lines = lines ?? new List<string>();
        }

        public Image Logo { get; private set; }

        public float LogoScale { get; private set; }

        public string Title { get; private set; }

        public List<string> Lines { get; private set; }
    }
}
