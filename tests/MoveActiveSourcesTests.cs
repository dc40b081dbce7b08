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

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }
    }
}
