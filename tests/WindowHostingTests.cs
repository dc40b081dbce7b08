using System.Windows.Forms;
using WindowHosting;
using Xunit;

namespace Tests
{
    public class WindowHostingTests
    {
        [Fact]
        public void HostsAManagedControlAndDetachesIt()
        {
            using (var form = new Form())
            using (var container = new WindowHandleContainer())
            using (var hosted = new Panel())
            {
                form.Controls.Add(container);
                form.CreateControl();
                Assert.NotEqual(System.IntPtr.Zero, container.Handle);
                hosted.CreateControl();

                container.SetHostedWindowByHandle(hosted.Handle, true);

                Assert.Equal(hosted.Handle, container.HostedHandle);
                Assert.Same(container, hosted.Parent);
                Assert.Equal(DockStyle.Fill, hosted.Dock);

                container.DetachIfHosted(hosted.Handle);

                Assert.Null(hosted.Parent);
                Assert.Equal(System.IntPtr.Zero, container.HostedHandle);
            }
        }
    }
}
