using System.Linq;
using System.Windows.Forms;
using Licensing;
using Xunit;

namespace Tests
{
    public class AreaPropertiesTests
    {
        /// <summary>The box that follows the label with the caption, anywhere below root.</summary>
        private static Control Box(Control root, string caption)
        {
            foreach (Control child in root.Controls)
            {
                if (child is Label && child.Text == caption) return root.Controls[root.Controls.GetChildIndex(child) + 1];
                Control found = Box(child, caption);
                if (found != null) return found;
            }
            return null;
        }

        [Fact]
        public void ZoneAreasViewEditsTheAreaAndSwitchesToPolarValues()
        {
            using (var shell = new ShellTests.Shell())
            {
                var container = shell.Container.GetContainer();
                IGroupNode2 zone = container.Resolve<IObservableSeries<IGroupNode2>>(ComponentKeys.GenericConfigKey).Items.Single();
                IEditableItem area = zone.Members.Single();
                var view = (Control)container.Resolve<IRecordOpener>().Create(zone).View;
                Assert.False(zone.Options.IsEnabled);

                double x = area.StartPoint.X + 1.5;
                Control startX = Box(view, "Start X");
                startX.Text = x.ToString();
                typeof(Control).GetMethod("OnLeave", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(startX, new object[] { System.EventArgs.Empty });
                Assert.Equal(x, area.StartPoint.X, 9);

                view.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<RadioButton>()).Single(r => r.Text == "Relative").PerformClick();
                Assert.True(zone.Options.IsEnabled);
                double radius = new S4.Core.Point2D(area.StartPoint.X, area.StartPoint.Y - zone.Options.Amount).Length;
                Assert.Equal(radius.ToString("0.###"), Box(view, "Start radius").Text);
            }
        }

        [Fact]
        public void ZoneAreasViewKeepsItsTopRowInsideTheDock()
        {
            using (var shell = new ShellTests.Shell())
            using (var dock = new Form { ClientSize = new System.Drawing.Size(286, 500) })
            {
                var container = shell.Container.GetContainer();
                IGroupNode2 zone = container.Resolve<IObservableSeries<IGroupNode2>>(ComponentKeys.GenericConfigKey).Items.Single();
                var view = (Control)container.Resolve<IRecordOpener>().Create(zone).View;
                view.Dock = DockStyle.Fill;
                dock.Controls.Add(view);
                dock.Show();

                Control[] row = view.Controls.Cast<Control>().Single(c => c.Controls.OfType<RadioButton>().Any()).Controls.Cast<Control>().ToArray();
                Assert.Contains(row, c => c.Text == "Operations...");
                Assert.All(row, c => Assert.True(c.Right <= view.ClientSize.Width, c.Text + " ends at " + c.Right));
            }
        }
    }
}
