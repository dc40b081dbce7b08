using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using S4.Core;
using Xunit;

namespace Tests
{
    public class GuiFrameworkTests
    {
        [Fact]
        public void WrapViewHostsAWindowsFormsControlAsItIs()
        {
            s4fgi.GuiFramework framework = new s4fgwi.WinFormsGuiFramework();
            using (var view = new UserControl())
            {
                Assert.Same(view, framework.WrapView(view));
            }
        }

        [Fact]
        public void BeginInvokeRunsLaterOnTheGuiThreadAndInvokeRunsAtOnce()
        {
            s4fgi.GuiFramework framework = new s4fgwi.WinFormsGuiFramework();
            int calls = 0;
            framework.BeginInvoke(() => calls++);
            Assert.Equal(0, calls);
            Assert.Equal(1, framework.Invoke(() => ++calls));
            Application.DoEvents();
            Assert.Equal(2, calls);
        }
        private class PositionStore : s4gco.IPositionSettings
        {
            private readonly Dictionary<string, s4gco.WindowPosition> positions = new Dictionary<string, s4gco.WindowPosition>();

            public void SetPosition(string id, s4gco.WindowPosition position) { positions[id] = position; }

            public Optional<s4gco.WindowPosition> GetPosition(string id)
            {
                s4gco.WindowPosition position;
                return positions.TryGetValue(id, out position) ? Optional<s4gco.WindowPosition>.Some(position) : Optional<s4gco.WindowPosition>.None();
            }
        }

        [Fact]
        public void ModalHostReopensWithTheSizeItWasClosedAtUnderItsKey()
        {
            var factory = new s4gco.ModalHostControllerFactory(new s4gwi.ModalHostFactory(), new PositionStore());
            var firstView = new UserControl();
            var first = factory.Create(new s4gco.ModalHostSettings("Title", firstView, "Key", false));
            Size closedSize = new Size(firstView.FindForm().Width + 37, firstView.FindForm().Height + 23);
            firstView.FindForm().Size = closedSize;
            first.Close();

            var secondView = new UserControl();
            factory.Create(new s4gco.ModalHostSettings("Title", secondView, "Key", false));
            var otherView = new UserControl();
            factory.Create(new s4gco.ModalHostSettings("Title", otherView, "Other", false));

            Assert.Equal(closedSize, secondView.FindForm().Size);
            Assert.NotEqual(closedSize, otherView.FindForm().Size);
        }
    }
}
