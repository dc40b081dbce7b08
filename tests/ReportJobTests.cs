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
            string file = Path.Combine(Path.GetTempPath(), "report-" + Guid.NewGuid().ToString("N") + ".html");
            string[] expected = null;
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
            EventHandler create = null;
            create = (sender, e) =>
            {
                MainForm main = StaticState.MainWindow;
                if (main == null || !main.Visible || expected != null) return;
                SoundScene scene = SoundScene.Current;
                expected = new[] { ">" + Persistence2.Units.ToImperialLength(scene.EarHeightStanding).ToString("0.00") + " " + Persistence2.Units.LengthSuffix + "<",
                    "<h1>" + BRASATRA.Focus.Strings.ExportAudienceZone + " - " + scene.AudienceZones[0].Label + "</h1>", "<h1>" + BRASATRA.Focus.Strings.ExportSoundSources + "</h1>" };
                timer.Start();
                typeof(MainForm).GetMethod("OnCreateReportClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { main, EventArgs.Empty });
                scene.SnapshotProject();
                main.Close();
            };
            try
            {
                StartupTests.RunMainWindow(create);
                string html = File.ReadAllText(file);
                Assert.All(expected, part => Assert.Contains(part, html));
            }
            finally
            {
                timer.Dispose();
                File.Delete(file);
            }
        }
    }
}
