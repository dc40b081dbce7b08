using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Licensing;
using Xunit;

namespace Tests
{
    /// <summary>The main window's status bar and mapping toolbar as the started program lays them out.</summary>
    public class MainWindowLayoutTests
    {
        private const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Instance;

        private static object Field(object target, string name) => target.GetType().GetField(name, Members).GetValue(target);

        private static void Raise(Control control, string method, EventArgs e) => typeof(Control).GetMethod(method, Members).Invoke(control, new object[] { e });

        [Fact]
        public void MessagesSummaryTakesItsWidthInTheStatusBarAndItsLinkOpensTheMessages()
        {
            int[] heights = null;
            Rectangle link = Rectangle.Empty, host = Rectangle.Empty;
            string linkOpened = null, f8Opened = null, opened = null;
            bool started = false;
            EventHandler idle = (sender, e) =>
            {
                // The messages window is modal: it is noted and closed from inside its own loop.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible && form.Modal);
                if (dialog != null)
                {
                    opened = dialog.Text;
                    dialog.Close();
                    return;
                }
                MainForm main = StaticState.MainWindow;
                if (main == null || !main.Visible || started) return;
                started = true;
                var bar = (StatusStrip)Field(main, "_statusStrip");
                var mouse = (ToolStripStatusLabel)Field(main, "toolStripStatusLabelMouseSPL");
                ToolStripControlHost summary = bar.Items.OfType<ToolStripControlHost>().Single();
                LinkLabel linkLabel = summary.Control.Controls.Cast<Control>().SelectMany(row => row.Controls.OfType<LinkLabel>()).Single();
                mouse.Text = "";
                bar.PerformLayout();
                int empty = bar.Height;
                mouse.Text = "X: 27 m  Y: -7 m  Z: 0 m";
                bar.PerformLayout();
                heights = new[] { empty, bar.Height };
                link = bar.RectangleToClient(linkLabel.RectangleToScreen(linkLabel.ClientRectangle));
                host = summary.Bounds;

                var middle = new MouseEventArgs(MouseButtons.Left, 1, linkLabel.Width / 2, linkLabel.Height / 2, 0);
                Raise(linkLabel, "OnMouseDown", middle);
                Raise(linkLabel, "OnMouseUp", middle);
                linkOpened = opened;
                opened = null;
                typeof(MainForm).GetMethod("OnShowProjectStatusClicked", Members).Invoke(main, new object[] { null, null });
                f8Opened = opened;
                SoundScene.Current.SnapshotProject();
                main.Close();
            };
            StartupTests.RunMainWindow(idle);

            Assert.Equal(heights[1], heights[0]);
            Assert.True(link.Width > 0 && host.Contains(link), link + " in " + host);
            Assert.NotNull(f8Opened);
            Assert.Equal(f8Opened, linkOpened);
        }

        [Fact]
        public void RelativeCheckBoxOfTheMappingToolbarShowsOnlyItself()
        {
            var colours = new System.Collections.Generic.HashSet<int>();
            using (var shell = new ShellTests.Shell())
            using (var form = new Form { Width = 1400 })
            {
                var toolbar = new MappingSettingsToolbar(shell.History) { Dock = DockStyle.Top };
                form.Controls.Add(toolbar);
                form.Show();
                toolbar.AdvancedMode = true;
                var box = (CheckBox)Field(toolbar, "relativeCheckBox");
                Assert.True(box.Visible);
                using (var image = new Bitmap(box.Width, box.Height))
                {
                    using (Graphics graphics = Graphics.FromImage(image))
                        Raise(box, "OnPaintBackground", new PaintEventArgs(graphics, box.ClientRectangle));
                    for (int x = 0; x < image.Width; x++)
                        for (int y = 0; y < image.Height; y++)
                            colours.Add(image.GetPixel(x, y).ToArgb());
                }
            }
            // Its background is the strip's own colour, with nothing of the strip's other items on it.
            Assert.Single(colours);
        }
    }
}
