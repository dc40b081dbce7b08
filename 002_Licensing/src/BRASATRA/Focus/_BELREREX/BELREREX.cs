using System.Drawing;
using System.Resources;

namespace BRASATRA.Focus._BELREREX
{
    /// <summary>
    /// The two product editions' branding resources (default project name, About menu text, icons), read by the
    /// product infos under hidden names. The resources themselves are not in the tree: BELREREX.resx ships empty,
    /// so a text reads null and an icon is a blank placeholder.
    /// </summary>
    internal static class BELREREX
    {
        private static ResourceManager resourceMan;

        private static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("BRASATRA.Focus._BELREREX.BELREREX", typeof(BELREREX).Assembly)); }
        }

        internal static string njqd { get { return ResourceManager.GetString("njqd"); } }

        internal static string njqe { get { return ResourceManager.GetString("njqe"); } }

        internal static string njqg { get { return ResourceManager.GetString("njqg"); } }

        internal static string njqh { get { return ResourceManager.GetString("njqh"); } }

        internal static Icon njqf { get { return GetIcon("njqf"); } }

        internal static Icon njqi { get { return GetIcon("njqi"); } }

        private static Icon GetIcon(string name)
        {
            Icon icon = ResourceManager.GetObject(name) as Icon;
            if (icon != null)
                return icon;
            using (Bitmap blank = new Bitmap(32, 32))
                return Icon.FromHandle(blank.GetHicon());
        }
    }
}
