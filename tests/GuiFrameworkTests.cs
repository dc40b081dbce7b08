using System.Windows.Forms;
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
    }
}
