using System.IO;
using System.Linq;
using System.Text;

using WeifenLuo.WinFormsUI.Docking;

namespace Licensing
{
    internal class SavedLayoutDockPanel : DockPanel
    {
        public string SaveLayout()
        {
            MemoryStream stream = new MemoryStream();
            SaveAsXml(stream, Encoding.UTF8);
            // The layout XML is returned as a string, decoded with the same UTF-8 it was written
            // in.
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public void LoadLayout(string layout, DeserializeDockContent deserializeContent)
        {
            // A null or empty layout leaves the current layout untouched.
            if (string.IsNullOrEmpty(layout))
            {
                return;
            }
            // ToList snapshots Contents, since detaching windows changes it. Every DockContent is
            // detached before LoadFromXml places them again.
            foreach (DockContent window in Contents.ToList().OfType<DockContent>())
            {
                window.DockPanel = null;
            }
            MemoryStream stream = new MemoryStream();
            stream.Write(Encoding.UTF8.GetBytes(layout), 0, Encoding.UTF8.GetByteCount(layout));
            stream.Seek(0, SeekOrigin.Begin);
            LoadFromXml(stream, deserializeContent);
            stream.Close();
        }
    }
}
