using System.Linq;
using System.Windows.Forms;
using Licensing;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Sound sources: the unit system values are shown in, and copying one source's settings to others.
    /// </summary>
    public class SourcesTests
    {
        [Fact]
        public void LengthsAreShownInFeetOnceMetricUnitsAreSwitchedOff()
        {
            using (var library = new LibraryTests.Library())
            {
                var units = library.Resolve<Measurement.IUnitManager>();
                library.Resolve<IDeviceSource>();
                bool metric = MainForm.Settings2.MetricUnits;
                try
                {
                    MainForm.Settings2.MetricUnits = true;
                    Assert.Equal(3.048, units.FromSi(UnitSystemSelector.LengthKey, 3.048), 9);
                    MainForm.Settings2.MetricUnits = false;
                    Assert.Equal("ft", units.GetSymbol(UnitSystemSelector.LengthKey));
                    Assert.Equal(3.048 / 0.3048, units.FromSi(UnitSystemSelector.LengthKey, 3.048), 9);
                    Assert.Equal(3.048, units.ParseValue("10", UnitSystemSelector.LengthKey), 9);
                }
                finally
                {
                    MainForm.Settings2.MetricUnits = metric;
                }
            }
        }

        [Fact]
        public void CopySetupDialogWithoutASelectedSourceHasNothingToCopyAndCloses()
        {
            // Placing a source stops at the licence check, so the scene holds none to copy from.
            using (var library = new LibraryTests.Library())
            using (var form = new FormOptions(library.Scene, ActiveRendererProvider.GetRenderer(), library.Resolve<IValueBinder>()))
            {
                Assert.Empty(form.Controls.OfType<CheckedListBox>().Single().Items);
                form.Show();
                Application.DoEvents();
                Assert.True(form.IsDisposed || !form.Visible);
            }
        }
    }
}
