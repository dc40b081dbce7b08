using System;
using System.Linq;
using System.Windows.Forms;
using Licensing;
using Xunit;

namespace Tests
{
    public class ManageSystemDefinitionsTests
    {
        [Fact]
        public void WithNothingSelectedTheDialogOffersNoExportOrRemoveAndCloses()
        {
            using (var shell = new ShellTests.Shell())
            {
                bool[] enabled = null;
                EventHandler close = null;
                close = (sender, e) =>
                {
                    var view = Application.OpenForms.Cast<Form>().SelectMany(Descendants).OfType<s4fgwi.ManageSystemDefinitionsView>().FirstOrDefault();
                    if (view == null) return;
                    Application.Idle -= close;
                    var buttons = Descendants(view).OfType<Button>().ToList();
                    enabled = new[] { "Export", "Remove" }.Select(text => buttons.Single(b => b.Text == text).Enabled).ToArray();
                    buttons.Single(b => b.Text == "Close").PerformClick();
                };
                Application.Idle += close;

                using (ITokenHandle dialog = shell.Container.GetContainer().Resolve<ITokenFactory>().CreateController())
                {
                    dialog.Show();
                }

                Assert.Equal(new[] { false, false }, enabled);
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }
    }
}
