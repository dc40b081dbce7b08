using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Licensing;
using Xunit;

namespace Tests
{
    public class ImportSystemDefinitionsTests
    {
        private sealed class Bundle : IImageInfo
        {
            public bool IsBundleCompatible { get; set; }
            public bool HasFocusCompatibilityV3 { get; set; }
            public string BundleName { get; set; }
            public string BundleId => BundleName + "-id";
            public string Version => "1";
            public string Vendor => "vendor";
            public string Description => BundleName;
            public Image Thumbnail => null;
            public int Applied;
            public void Apply() { Applied++; }
        }

        [Fact]
        public void ImportAllInTheProjectsDialogAppliesEachImportableBundleOnce()
        {
            using (var shell = new ShellTests.Shell())
            {
                var container = shell.Container.GetContainer();
                var bundles = new[]
                {
                    new Bundle { BundleName = "a", IsBundleCompatible = true, HasFocusCompatibilityV3 = true },
                    new Bundle { BundleName = "b", IsBundleCompatible = false, HasFocusCompatibilityV3 = true },
                    new Bundle { BundleName = "c", IsBundleCompatible = true, HasFocusCompatibilityV3 = true },
                };
                // Once the modal dialog is up, its "Import all" button is clicked.
                EventHandler click = null;
                click = (sender, e) =>
                {
                    var view = Application.OpenForms.Cast<Form>().SelectMany(Descendants).OfType<s4fgwi.ImportSystemDefinitionsView>().FirstOrDefault();
                    if (view == null) return;
                    Application.Idle -= click;
                    Descendants(view).OfType<Button>().Single(b => b.Text == "Import all").PerformClick();
                };
                Application.Idle += click;

                new ImportControllerFactory(container.Resolve<s4gco.IModalHostControllerFactory>(), container.Resolve<s4fgi.IImportSystemDefinitionsViewFactory>())
                    .CreateController(bundles).Open();

                Assert.Equal(new[] { 1, 0, 1 }, bundles.Select(b => b.Applied));
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }
    }
}
