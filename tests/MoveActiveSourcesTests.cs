using System;
using System.Linq;
using System.Windows.Forms;
using Licensing;
using Xunit;

namespace Tests
{
    public class MoveActiveSourcesTests
    {
        [Fact]
        public void StepsTypedInTheMoveWindowBecomeTheManipulationStepsAndCloseEndsIt()
        {
            using (var shell = new ShellTests.Shell())
            {
                var container = shell.Container.GetContainer();
                ISizeNotifier steps = container.Resolve<ISizeNotifier>();
                ISubscription mover = container.Resolve<ISubscriptionFactory>().Create();
                var view = (Control)mover.GetView();
                double move = Math.Min(steps.Width + 1.25, 99);
                double degrees = Math.Round(steps.Height * 180 / Math.PI) % 300 + 15;

                ((NumericUpDown)view.Controls.Find("moveStep", true).Single()).Value = (decimal)move;
                ((NumericUpDown)view.Controls.Find("rotationStep", true).Single()).Value = (decimal)degrees;
                Assert.Equal(move, steps.Width, 6);
                Assert.Equal(degrees * Math.PI / 180, steps.Height, 6);

                bool closed = false;
                mover.Changed += () => closed = true;
                Descendants(view).OfType<Button>().First(b => b.Text == "Close").PerformClick();
                Assert.True(closed);
                mover.Dispose();
            }
        }

        [Fact]
        public void MovesAddTheirStepToThePositionOfEachPlacedArray()
        {
            using (var shell = new ShellTests.Shell())
            {
                LinearArray first = LineArrayTests.Place(shell), second = LineArrayTests.Place(shell);
                second.End.X = 10;
                second.OnProjectChanged(shell, Option.PositionChanged, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
                // Both are the active sources, as chosen in the mapping toolbar.
                shell.Scene.SoundSources = shell.Scene.SoundSourcesManager.Items;
                // The panel the rigging plugins are handed (SoundSourceRegistration) follows the moves too.
                IPanelModel rigging = new ViewFactory4().Create(second);
                ISubscription mover = shell.Container.GetContainer().Resolve<ISubscriptionFactory>().Create();
                var view = (Control)mover.GetView();
                ((NumericUpDown)view.Controls.Find("moveStep", true).Single()).Value = 1.5m;
                foreach (string move in new[] { "+X", "-Y", "+Z" })
                    Descendants(view).OfType<Button>().Single(b => b.Text == move).PerformClick();
                Assert.Equal(new[] { 1.5, -1.5, MainForm.Settings2.SoundSourceDefaultHeight + 1.5 }, new[] { first.End.X, first.End.Y, first.End.Z });
                Assert.Equal(new[] { 11.5, -1.5 }, new[] { second.End.X, second.End.Y });
                Assert.Equal(first.End.Z, second.End.Z);
                for (int i = 0; i < 250 && rigging.Layout.Position.MinX != 11.5; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
                Assert.Equal(new[] { 11.5, -1.5 }, new[] { rigging.Layout.Position.MinX, rigging.Layout.Position.MaxX }.Select(v => Math.Round(v, 9)));
                mover.Dispose();
            }
        }

        [Fact]
        public void TurningBackAndForthGivesBackHeadingAndTilt()
        {
            using (var shell = new ShellTests.Shell())
            {
                LinearArray array = LineArrayTests.Place(shell);
                shell.Scene.SoundSources = shell.Scene.SoundSourcesManager.Items;
                double tilt = Math.Round(array.Start.Vertical.Degrees, 6);
                ISubscription mover = shell.Container.GetContainer().Resolve<ISubscriptionFactory>().Create();
                var view = (Control)mover.GetView();
                ((NumericUpDown)view.Controls.Find("rotationStep", true).Single()).Value = 10;
                Descendants(view).OfType<Button>().Single(b => b.Text == "Turn +").PerformClick();
                Assert.Equal(new[] { -10, tilt }, new[] { array.Start.Horizontal.Degrees, array.Start.Vertical.Degrees }.Select(v => Math.Round(v, 6)));
                Descendants(view).OfType<Button>().Single(b => b.Text == "Turn -").PerformClick();
                Assert.Equal(new[] { 0, tilt }, new[] { array.Start.Horizontal.Degrees, array.Start.Vertical.Degrees }.Select(v => Math.Round(v, 6)));
                mover.Dispose();
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }
    }
}
