using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Licensing;
using Xunit;

namespace Tests
{
    /// <summary>MainForm's "Create report" on the started program, with its options dialog and save dialog answered.</summary>
    public class ReportJobTests
    {
        [Fact]
        public void CreateReportWritesTheProjectSections()
        {
            string[] expected = null;
            string html = CreateReport(main =>
            {
                SoundScene scene = SoundScene.Current;
                expected = new[] { ">" + Persistence2.Units.ToImperialLength(scene.EarHeightStanding).ToString("0.00") + " " + Persistence2.Units.LengthSuffix + "<",
                    "<h1>" + BRASATRA.Focus.Strings.ExportAudienceZone + " - " + scene.AudienceZones[0].Label + "</h1>", "<h1>" + BRASATRA.Focus.Strings.ExportSoundSources + "</h1>" };
            });
            Assert.All(expected, part => Assert.Contains(part, html));
        }

        [Fact]
        public void CreateReportListsTheLineArrayBoxesAndTheReceiversHeights()
        {
            int boxes = 0;
            string[] heights = null;
            string html = CreateReport(main =>
            {
                // The boxes with an outline, which the section's rigging drawing is sized by.
                boxes = LineArrayTests.Place(main, LineArrayTests.Definition + "Mesh=top;0 0 0,0.5 0 0,0.5 0 -0.4;1 2,2 3,3 1\n").Track.Index;
                // Two receivers put on the area by the side view's "Insert receiver".
                var container = ((AudioCoverage.WindsorAppContainer)typeof(MainForm).GetField("_container", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main)).GetContainer();
                IEditableItem area = container.Resolve<IObservableSeries<IGroupNode2>>(ComponentKeys.GenericConfigKey).Items.Single().Members.Single();
                foreach (double x in new[] { 20.0, 30.0 })
                    container.Resolve<IPositionUpdater>().AddShape(new S4.Core.Point3D(x, 0, 1.2), new S4.Core.Point2D(0, 0), area);
                heights = SoundScene.Current.Receivers.Select(receiver => Persistence2.Units.ToImperialLength(receiver.Z).ToString("0.00") + " " + Persistence2.Units.LengthSuffix).ToArray();
            });
            Assert.All(Enumerable.Range(1, boxes), box => Assert.Contains(">Box " + box + "<", html));
            // The Receivers table's last column, Z, gives each receiver's height.
            string table = html.Substring(html.IndexOf("<h1>" + BRASATRA.Focus.Strings.ExportReceivers + "</h1>"));
            table = table.Substring(0, table.IndexOf("</table>"));
            Assert.Equal(new[] { "Z" }.Concat(heights), System.Text.RegularExpressions.Regex.Matches(table, ">([^<]*)</td></tr>").Cast<System.Text.RegularExpressions.Match>().Select(cell => cell.Groups[1].Value));
        }

        /// <summary>Runs the steps on the started program, then "Create report" into an HTML file, and gives the file's text.</summary>
        private static string CreateReport(Action<MainForm> steps)
        {
            string file = Path.Combine(Path.GetTempPath(), "report-" + Guid.NewGuid().ToString("N") + ".html");
            bool done = false;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible && form.Modal);
                if (dialog is ExportOptionsForm) ((Button)dialog.AcceptButton).PerformClick();
                else if (dialog != null && dialog.GetType().Name == "DialogForm")
                {
                    dialog.Controls.OfType<ComboBox>().Last(box => box.GetType() == typeof(ComboBox)).Text = file;
                    dialog.Controls.OfType<Button>().Single(button => button.Text == "Save").PerformClick();
                }
                else dialog?.Close(); // the message that the report was saved, where no viewer opens it
            };
            EventHandler create = (sender, e) =>
            {
                MainForm main = StaticState.MainWindow;
                if (main == null || !main.Visible || done) return;
                done = true;
                try
                {
                    steps(main);
                    timer.Start();
                    typeof(MainForm).GetMethod("OnCreateReportClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { main, EventArgs.Empty });
                }
                finally
                {
                    SoundScene.Current.SnapshotProject();
                    main.Close();
                }
            };
            try
            {
                StartupTests.RunMainWindow(create);
                return File.ReadAllText(file);
            }
            finally
            {
                timer.Dispose();
                File.Delete(file);
            }
        }
    }
}
