// Stands in for SkinSoft's VisualStyler, a commercial library that skins every window of the application
// (not served by NuGet). The program removes the skin for the default theme and restores it for the dark
// one, then activates the matching colour theme itself; this stand-in draws no skin of its own and
// repaints the open windows so they take the theme's colours at once.
using System.Windows.Forms;

namespace SkinSoft.VisualStyler
{
    public static class VisualStyler
    {
        public static void RemoveApplicationSkin()
        {
            RepaintOpenForms();
        }

        public static void RestoreApplicationSkin()
        {
            RepaintOpenForms();
        }

        private static void RepaintOpenForms()
        {
            foreach (Form form in Application.OpenForms)
            {
                form.Invalidate(true);
            }
        }
    }
}
