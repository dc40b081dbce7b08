using System.IO;
using System.Linq;
using System.Text;

using WeifenLuo.WinFormsUI.Docking;

namespace Licensing
{
    internal class SavedLayoutDockPanel : DockPanel
    {
        /// <summary>
        /// The auto-hide strip fills the panel and is clipped to its edges by a region, which Mono does not apply to a
        /// child window: it is kept behind the dock windows, so that it covers none of them.
        /// </summary>
        protected override void OnLayout(System.Windows.Forms.LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            foreach (AutoHideStripBase strip in Controls.OfType<AutoHideStripBase>().Where(strip => Controls.GetChildIndex(strip) != Controls.Count - 1).ToList())
            {
                strip.SendToBack();
            }
        }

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
