using System.Collections.Generic;
using System.Linq;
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
        [Fact]
        public void GuiFactoryGivesOneFrameworkAndDockWindowsHoldingTheirView()
        {
            s4fgi.GuiFactory factory = new s4fgwi.WinFormsGuiFactory();
            Assert.Same(factory.Resolve(typeof(s4fgi.GuiFramework)), factory.Resolve(typeof(s4fgi.GuiFramework)));
            Assert.Throws<System.ArgumentException>(() => factory.Resolve(typeof(string)));

            var host = factory.CreateFilterHost("Side view", "SideView");
            var view = new UserControl();
            host.SetContent(view);
            var window = Assert.IsAssignableFrom<WeifenLuo.WinFormsUI.Docking.DockContent>(host.GetView());
            Assert.Equal("Side view", window.Text);
            Assert.Same(window, view.Parent);
            Assert.Equal(DockStyle.Fill, view.Dock);
        }

        [Fact]
        public void InputViewReportsOnlyTheUsersChoice()
        {
            s4fgi.IInputView view = new s4fgwi.WinFormsInputViewFactory().CreateView();
            var edited = new List<string>();
            view.SelectionEdited += edited.Add;
            view.SetChoices(new[] { "Stereo", "Mono" });
            view.ShowSelected("Stereo");
            var choices = ((Control)view.GetSelected()).Controls.OfType<ComboBox>().Single();
            choices.SelectedItem = "Mono";
            Assert.Equal(new[] { "Mono" }, edited);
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

        private class HostView : FileDialogs.IModalHostView
        {
            public Point Location;
            public Size Size = new Size(200, 100);
            public Point GetLocation() { return Location; }
            public Size GetSize() { return Size; }
            public event System.Action EscapePressed;
            public void SetStartLocation(int x, int y) { Location = new Point(x, y); }
            public bool IsEnabled { get { return true; } }
            public void SetTitle(string value) { }
            public void AddChild(object item) { }
            public void SetContentSize(int width, int height) { Size = new Size(width, height); }
            public void ShowModal() { }
            public void SetNotSupportedFlag(bool value) { }
            public void RequestClose() { EscapePressed?.Invoke(); }
        }

        private class HostFactory : FileDialogs.ModalHostFactoryBase
        {
            public readonly List<HostView> Hosts = new List<HostView>();
            public FileDialogs.IModalHostView CreateModalHost() { var host = new HostView(); Hosts.Add(host); return host; }
            public FileDialogs.IModalHostView CreateVerticallyResizableHost() { return CreateModalHost(); }
            public FileDialogs.IModalHostView CreateResizableHost() { return CreateModalHost(); }
        }

        [Fact]
        public void ModalHostReopensWhereItWasClosedUnderItsKey()
        {
            var hosts = new HostFactory();
            var factory = new s4gco.ModalHostControllerFactory(hosts, new PositionStore());
            var first = factory.Create(new s4gco.ModalHostSettings("Title", null, "Key", false));
            hosts.Hosts[0].Location = new Point(40, 50);
            hosts.Hosts[0].Size = new Size(300, 250);
            first.Close();

            factory.CreateWindow(new s4gco.ModalHostSettings("Title", null, "Key", false));
            factory.CreateToolWindow(new s4gco.ModalHostSettings("Title", null, "Other", false));

            Assert.Equal(new Point(40, 50), hosts.Hosts[1].Location);
            Assert.Equal(new Size(300, 250), hosts.Hosts[1].Size);
            Assert.Equal(new Point(0, 0), hosts.Hosts[2].Location);
        }
    }
}
