using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Licensing;
using Xunit;

namespace Tests
{
    public class UiDialogsTests
    {
        /// <summary>Acts on the dialog of type T once its modal loop shows it.</summary>
        private static void WhenShown<T>(Action<T> act, Func<T, bool> which = null) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (which == null || which(f)));
                if (form == null) { return; }
                timer.Stop();
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }

        [Fact]
        public void ProjectSettingsDialogSetsTheEarHeights()
        {
            using (var shell = new ShellTests.Shell())
            using (var panel = new ProjectPropertiesPanel(ActiveRendererProvider.GetRenderer()) { CurrentProject = shell.Scene })
            {
                double standing = shell.Scene.EarHeightSitting + 0.35;
                WhenShown<ProjectSettingsForm>(form =>
                {
                    form.StandingHeightInput = standing;
                    form.Controls.Find("buttonOK", true).OfType<Button>().Single().PerformClick();
                });
                panel.EditOtherSettings();
                Assert.Equal(standing, shell.Scene.EarHeightStanding, 6);
            }
        }

        [Fact]
        public void TemperatureTextThatDoesNotParseKeepsTheTemperatureInImperialUnits()
        {
            using (var shell = new ShellTests.Shell())
            using (var panel = new ProjectPropertiesPanel(ActiveRendererProvider.GetRenderer()) { CurrentProject = shell.Scene })
            {
                Persistence2.Units.IsMeterSystem = false;
                try
                {
                    TextBox box = panel.Controls.Find("textBoxTemperature", true).OfType<TextBox>().Single();
                    box.Text = "77";
                    panel.RefreshAllFields();
                    Assert.Equal(25.0, shell.Scene.Temperature, 6);
                    box.Text = "abc";
                    panel.RefreshAllFields();
                    Assert.Equal(25.0, shell.Scene.Temperature, 6);
                }
                finally
                {
                    Persistence2.Units.IsMeterSystem = true;
                }
            }
        }

        [Fact]
        public void EachDialogKeepsItsOwnWindowSize()
        {
            var small = new System.Drawing.Size(322, 105);
            using (var noise = new NoiseLevelForm())
            {
                noise.Show();
                noise.Size = small;
                noise.Close();
            }
            using (var group = new SaveSoundSourceGroupForm())
            {
                group.Show();
                Assert.NotEqual(small, group.Size);
            }
        }

        [Fact]
        public void NoiseLevelDialogWritesTheEditedBand()
        {
            using (var shell = new ShellTests.Shell())
            using (var panel = new ProjectPropertiesPanel(ActiveRendererProvider.GetRenderer()) { CurrentProject = shell.Scene })
            {
                TripleValue first = shell.Scene.NoiseLevelModel.Levels.First();
                double level = first.Gain + 12.5;
                WhenShown<NoiseLevelForm>(form =>
                {
                    var grid = form.Controls.Find("_grid", true).OfType<DataGridView>().Single();
                    grid.CurrentCell = grid.Rows[0].Cells[1];
                    grid.BeginEdit(true);
                    grid.EditingControl.Text = level.ToString("0.0", System.Globalization.CultureInfo.CurrentCulture);
                    grid.EndEdit();
                    form.Controls.Find("buttonOK", true).OfType<Button>().Single().PerformClick();
                });
                typeof(ProjectPropertiesPanel).GetMethod("OnNoiseLevelSettingsClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { panel, EventArgs.Empty });
                Assert.Equal(level, shell.Scene.NoiseLevelModel.Levels.First().Gain, 6);
            }
        }

        [Fact]
        public void MoveOriginDialogShiftsTheOriginAndRedraws()
        {
            double x = Persistence2.OffsetTracker.OffsetX, y = Persistence2.OffsetTracker.OffsetY;
            FieldInfo callback = typeof(MainForm).GetField("_refreshCallback", BindingFlags.NonPublic | BindingFlags.Static);
            object before = callback.GetValue(null);
            int redraws = 0;
            callback.SetValue(null, new MainForm.RefreshCallback(() => redraws++));
            try
            {
                using (var form = new MoveOriginForm(x, y))
                {
                    form.Show();
                    TextBox along = form.Controls.Find("textBoxX", true).OfType<TextBox>().Single();
                    Assert.Equal(0.0, double.Parse(along.Text));
                    along.Text = Persistence2.Units.ToImperialLength(1.5).ToString("0.00");
                    form.Controls.Find("buttonOK", true).OfType<Button>().Single().PerformClick();
                }
                Assert.Equal(x + 1.5, Persistence2.OffsetTracker.OffsetX, 2);
                Assert.Equal(y, Persistence2.OffsetTracker.OffsetY, 2);
                Assert.Equal(1, redraws);
            }
            finally
            {
                callback.SetValue(null, before);
                Persistence2.OffsetTracker.SetOffset(x, y);
            }
        }

        /// <summary>MainForm's statics that its constructor sets and the dialogs read (the product for message captions).</summary>
        private static void SetProduct()
        {
            typeof(MainForm).GetField("_product", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, ActiveRendererProvider.GetRenderer());
        }

        /// <summary>Answers the next message box with the given button and hands back its caption.</summary>
        private static Func<string> Answer(DialogResult button)
        {
            string caption = null;
            WhenShown<Form>(box => { caption = box.Text; box.DialogResult = button; }, box => box.GetType().Name == "MessageBoxForm");
            return () => caption;
        }

        private static OptionsForm Options(ShellTests.Shell shell)
        {
            var source = shell.Container.GetContainer().Resolve<IValueSource>();
            return new OptionsForm(source, ActiveRendererProvider.GetRenderer(), new CultureSelector(new System.IO.Abstractions.FileSystem()));
        }

        [Fact]
        public void OptionsShowOkAndCancelInsideTheDialogApartFromThePages()
        {
            using (var shell = new ShellTests.Shell())
            using (OptionsForm form = Options(shell))
            {
                form.Show();
                var ok = form.Controls.Find("buttonOK", true).Single();
                var cancel = form.Controls.Find("buttonCancel", true).Single();
                var pages = form.Controls.Find("subpanels", true).Single();
                Assert.True(form.ClientRectangle.Contains(ok.Bounds) && form.ClientRectangle.Contains(cancel.Bounds));
                Assert.False(ok.Bounds.IntersectsWith(cancel.Bounds) || pages.Bounds.IntersectsWith(ok.Bounds) || pages.Bounds.IntersectsWith(cancel.Bounds));
            }
        }

        [Fact]
        public void OptionsLanguageChangeAsksToRestart()
        {
            SetProduct();
            string language = MainForm.Settings2.Language;
            var culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            using (var shell = new ShellTests.Shell())
            using (OptionsForm form = Options(shell))
            {
                form.Show();
                ComboBox languages = form.Controls.Find("comboBoxLanguage", true).OfType<ComboBox>().Single();
                Assert.True(languages.Items.Count > 1);
                languages.SelectedIndex = (languages.SelectedIndex + 1) % languages.Items.Count;
                string chosen = ((CultureOption)languages.SelectedItem).LanguageTag;
                Func<string> asked = Answer(DialogResult.No);
                form.Controls.Find("buttonOK", true).OfType<Button>().Single().PerformClick();
                try
                {
                    Assert.Equal(MainForm.ProductTitle, asked());
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                    Assert.Equal(chosen, MainForm.Settings2.Language);
                    Assert.Equal(chosen, System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
                }
                finally
                {
                    MainForm.Settings2.Language = language;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
                }
            }
        }

        [Fact]
        public void OptionsRefuseLevelLimitsOutOfOrderWithAMessage()
        {
            SetProduct();
            double upperBefore = MainForm.Settings2.LevelViewUpperLimit;
            using (var shell = new ShellTests.Shell())
            using (OptionsForm form = Options(shell))
            {
                form.Show();
                form.Controls.Find("checkBoxLevelsScaleAuto", true).OfType<CheckBox>().Single().Checked = false;
                var upper = form.Controls.Find("numericUpDownLevelsUpper", true).OfType<NumericUpDown>().Single();
                upper.Value = form.Controls.Find("numericUpDownLevelsLower", true).OfType<NumericUpDown>().Single().Value;
                Func<string> told = Answer(DialogResult.OK);
                form.Controls.Find("buttonOK", true).OfType<Button>().Single().PerformClick();
                Assert.Equal(MainForm.ProductTitle, told());
                Assert.Equal(DialogResult.None, form.DialogResult);
                Assert.Equal(upperBefore, MainForm.Settings2.LevelViewUpperLimit);
            }
        }
    }
}
