using System.Linq;
using System.Windows.Forms;
using Licensing;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Tests
{
    public class WindowLayoutTests
    {
        private class Pane : DockContent
        {
            protected override string GetPersistString() { return Name; }
        }

        [Fact]
        public void StoredLayoutIsSwitchedToAndRemoved()
        {
            string before = MainForm.Settings2.WindowLayouts;
            using (var host = new Form { IsMdiContainer = true, Width = 600, Height = 400 })
            {
                var panel = new SavedLayoutDockPanel { Dock = DockStyle.Fill, DocumentStyle = DocumentStyle.DockingWindow, Theme = new SkinTheme(new DockPanelSkin(), new PaneStripFactory()) };
                host.Controls.Add(panel);
                host.Show();
                Pane left = new Pane { Name = "left" }, bottom = new Pane { Name = "bottom" };
                left.Show(panel, DockState.DockLeft);
                bottom.Show(panel, DockState.DockBottom);
                string layout = panel.SaveLayout();

                // Store it as MainForm's "store layout" does: the name comes from the dialog.
                using (var form = new SaveWindowLayoutForm())
                {
                    form.SetLayout("", "");
                    form.Show();
                    form.Controls.Find("textBoxName", true).Single().Text = "Two panes " + layout.Length;
                    ((Button)form.AcceptButton).PerformClick();
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                    Assert.Equal(0, new WindowLayoutStore().AddLayout(form.LayoutName, layout));
                    Assert.Equal(-1, new WindowLayoutStore().AddLayout(form.LayoutName, layout));
                    string name = form.LayoutName;

                    // A new store (the next start) reads the layout back from the settings.
                    var store = new WindowLayoutStore();
                    Assert.Equal(layout, store.GetLayoutSettings(name));

                    bottom.DockState = DockState.DockRight;
                    panel.LoadLayout(store.GetLayoutSettings(name), persist => persist == "left" ? left : (IDockContent)bottom);
                    Assert.Equal(DockState.DockBottom, bottom.DockState);
                    store.RemoveLayout(name);
                    Assert.DoesNotContain(name, new WindowLayoutStore().GetLayoutNames());
                }
                host.Close();
            }
            MainForm.Settings2.WindowLayouts = before;
        }

        [Fact]
        public void ModalWindowPositionsAreKeptInTheSettings()
        {
            string before = MainForm.Settings2.ModalWindowPositions;
            try
            {
                using (var shell = new ShellTests.Shell())
                {
                    var store = shell.Container.GetContainer().Resolve<s4gco.IPositionSettings>();
                    var position = new s4gco.WindowPosition { X = -15, Y = before.Length, Width = 320, Height = 240 };
                    store.SetPosition("OptionsDialog", position);
                    ((IRepaintable)store).Repaint();
                    Assert.Throws<System.ArgumentException>(() => store.SetPosition("Options Dialog", position));

                    var read = new ModalPositionStore().GetPosition("OptionsDialog");
                    Assert.Equal(new[] { -15, before.Length, 320, 240 }, new[] { read.Value.X, read.Value.Y, read.Value.Width, read.Value.Height });
                }
                // A damaged setting is dropped, so the next save writes it anew.
                MainForm.Settings2.ModalWindowPositions = "<root><A>1|2</A></root>";
                Assert.False(new ModalPositionStore().GetPosition("A").HasValue);
                Assert.Equal("", MainForm.Settings2.ModalWindowPositions);
            }
            finally
            {
                MainForm.Settings2.ModalWindowPositions = before;
            }
        }
    }
}
