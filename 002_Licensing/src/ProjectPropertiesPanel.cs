/*
 * Edits a project's title, author, company, notes, temperature, humidity and pressure in a
 * dockable panel, and opens dialogs for noise-level and ear-height settings. RefreshFields copies
 * the project into the controls while the updating flag is set. Leaving a text box, pressing
 * Enter, choosing a combo item or confirming a dialog copies values back and raises a project
 * change. Project change notifications and unit-system changes both call RefreshFields again.
 * CurrentProject must be set before edits or dialogs do anything.
 */
namespace Licensing
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using BRASATRA.Focus;
    using BRASATRA.Focus.Model;
    using WeifenLuo.WinFormsUI.Docking;
    internal class ProjectPropertiesPanel : DockContent
    {
        private readonly IProjectSettings projectSettings;
        private SoundScene currentProject;
        /// <summary>
        /// True while RefreshFields sets combo selections, so the selection handlers do not write
        /// presets back into the project.
        /// </summary>
        private bool updating;
        private IContainer components;
        private Panel panel1;
        private TextBox textBoxCompany;
        private Label labelCompany;
        private Label labelHumidity;
        private Label labelPressure;
        private ComboBox comboBoxHumidity;
        private ComboBox comboBoxPressure;
        private TextBox textBoxTemperature;
        private Label labelTemperature;
        private TextBox textBoxNotes;
        private Label labelNotes;
        private TextBox textBoxAuthor;
        private Label labelAuthor;
        private TextBox textBoxTitle;
        private Label labelTitle;
        private Button buttonNoiseLevelSettings;
        private Button buttonOtherProjectSettings;
        private Panel panelNoiseLevel;
        private Panel panelStandard;
        private Button buttonOtherProjectSettings2;
        /// <summary>
        /// Each combo's Tag holds the same preset array as its items, because RefreshFields casts
        /// Tag to LabeledValue[] to find the nearest preset.
        /// </summary>
        public ProjectPropertiesPanel(IProjectSettings settings)
        {
            this.projectSettings = settings;
            this.InitializeComponent();
            Units2.Units.UnitSystemChanged += this.OnUnitsChanged;
            var pressurePresets = PriceTiers.GetPricePresets();
            var humidityPresets = PriceTiers.GetSizePresets();
            this.comboBoxPressure.Items.Clear();
            this.comboBoxPressure.Items.AddRange(pressurePresets.Cast<object>().ToArray());
            this.comboBoxPressure.Tag = pressurePresets;
            this.comboBoxHumidity.Items.Clear();
            this.comboBoxHumidity.Items.AddRange(humidityPresets.Cast<object>().ToArray());
            this.comboBoxHumidity.Tag = humidityPresets;
        }

        /// <summary>
        /// Expert mode shows the noise level panel in place of the standard one. The getter reports
        /// Enabled, not Visible, so it still answers correctly while the panel itself is hidden.
        /// </summary>
        public bool ExpertMode {
            get {
                return this.panelNoiseLevel.Enabled;
            }
            set {
                this.panelNoiseLevel.Visible = value;
                this.panelNoiseLevel.Enabled = value;
                this.panelStandard.Visible = !value;
                this.panelStandard.Enabled = !value;
            }
        }

        /// <summary>
        /// Assigning the same instance does nothing. Otherwise the handler moves from the old
        /// project to the new one and the fields refresh. A null value cannot be assigned, since
        /// the subscription dereferences it.
        /// </summary>
        public SoundScene CurrentProject {
            get {
                return this.currentProject;
            }
            set {
                if (object.ReferenceEquals(this.currentProject, value))
                    return;
                if (null != this.currentProject) {
                    this.currentProject.PropertyChanged -= this.OnProjectPropertyChanged;
                }
                this.currentProject = value;
                this.currentProject.PropertyChanged += this.OnProjectPropertyChanged;
                this.RefreshFields();
            }
        }

        /// <summary>
        /// Without a project the controls are left as they are. The temperature is shown with one
        /// decimal after ToFahrenheit, and each combo selects the preset nearest the stored value.
        /// </summary>
        public void RefreshFields()
        {
            if (null == this.currentProject)
                return;

            this.updating = true;

            this.textBoxAuthor.Text = this.CurrentProject.Author;
            this.textBoxCompany.Text = this.CurrentProject.Company;
            this.textBoxNotes.Text = this.CurrentProject.Notes;
            this.textBoxTitle.Text = this.CurrentProject.Title;
            this.labelTemperature.Text = string.Format(Strings.LabelTemperatureWithUnit, Units2.Units.TemperatureUnit);
            this.textBoxTemperature.Text = string.Format("{0:F1}", Units2.Units.ToFahrenheit(this.CurrentProject.Temperature));
            this.comboBoxHumidity.SelectedIndex = Units2.LabeledValue.FindNearestIndex(this.CurrentProject.Humidity, (Units2.LabeledValue[])this.comboBoxHumidity.Tag);
            this.comboBoxPressure.SelectedIndex = Units2.LabeledValue.FindNearestIndex(this.CurrentProject.Pressure, (Units2.LabeledValue[])this.comboBoxPressure.Tag);
            this.updating = false;
        }

        /// <summary>
        /// Commits each text box's current text through OnTextBoxLeave; boxes whose text already
        /// matches the project raise nothing.
        /// </summary>
        public void RefreshAllFields()
        {
            this.OnTextBoxLeave(this.textBoxAuthor, null);
            this.OnTextBoxLeave(this.textBoxCompany, null);
            this.OnTextBoxLeave(this.textBoxNotes, null);
            this.OnTextBoxLeave(this.textBoxTemperature, null);
            this.OnTextBoxLeave(this.textBoxTitle, null);
        }

        /// <summary>
        /// DockContent stores this string in saved dock layouts to identify the panel.
        /// </summary>
        protected override string GetPersistString()
        {
            return "ProjectProperties";
        }

        private void OnUnitsChanged(bool changed)
        {
            this.RefreshFields();
        }

        private void OnProjectPropertyChanged(object sender, ProjectChangedEventArgs2 e)
        {
            this.RefreshFields();
        }

        private void OnTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            // Only Enter commits; other keys pass through untouched.
            if (e.KeyChar != '\r')
                return;

            this.OnTextBoxLeave(sender, null);

            // Other boxes consume Enter after committing, but the Notes box still processes the
            // key itself.
            if (!sender.Equals(this.textBoxNotes))
                e.Handled = true;
        }

        /// <summary>
        /// Each text field works the same way: unchanged text returns early, and otherwise the
        /// property is set and a Description change is raised. Temperature raises an Acoustics
        /// change instead.
        /// </summary>
        private void OnTextBoxLeave(object sender, EventArgs e)
        {
            if (null == this.CurrentProject)
                return;

            if (sender.Equals(this.textBoxAuthor)) {
                if (this.CurrentProject.Author == this.textBoxAuthor.Text)
                    return;

                this.CurrentProject.Author = this.textBoxAuthor.Text;
                this.CurrentProject.RaiseProperty(new ProjectChangedEventArgs2(Access.Description));
                return;
            }

            if (sender.Equals(this.textBoxCompany)) {
                if (this.CurrentProject.Company == this.textBoxCompany.Text)
                    return;

                this.CurrentProject.Company = this.textBoxCompany.Text;

                this.CurrentProject.RaiseProperty(new ProjectChangedEventArgs2(Access.Description));
                return;
            }

            if (sender.Equals(this.textBoxTitle)) {
                if (this.CurrentProject.Title == this.textBoxTitle.Text)
                    return;

                this.CurrentProject.Title = this.textBoxTitle.Text;

                this.CurrentProject.RaiseProperty(new ProjectChangedEventArgs2(Access.Description));
                return;
            }

            if (sender.Equals(this.textBoxNotes)) {
                if (this.CurrentProject.Notes == this.textBoxNotes.Text)
                    return;

                this.CurrentProject.Notes = this.textBoxNotes.Text;

                this.CurrentProject.RaiseProperty(new ProjectChangedEventArgs2(Access.Description));
                return;
            }

            if (sender.Equals(this.textBoxTemperature)) {
                try {
                    // Text that does not parse falls back to the value already shown, so it
                    // converts back to the stored temperature. The result is then clamped to the
                    // Celsius limits in settings. Example: if the converted value is 45 and the
                    // maximum setting is 40, 40 is stored.
                    double temperature = Units2.Units.ToCelsius(Persistence2.Helpers.ParseDoubleOr(this.textBoxTemperature.Text, Units2.Units.ToFahrenheit(this.CurrentProject.Temperature)));
                    temperature = Math.Max(temperature, MainForm.Settings2.MinimumTemperatureCelsius);
                    temperature = Math.Min(temperature, MainForm.Settings2.MaximumTemperatureCelsius);
                    if (Math.Abs(temperature - this.CurrentProject.Temperature) > double.Epsilon) {
                        this.CurrentProject.Temperature = temperature;
                        this.CurrentProject.RaiseProperty(new ProjectChangedEventArgs2(Access.Acoustics));
                    }
                }
                catch {}

                // The box is rewritten from the stored value, so clamped or unparsable input is
                // replaced with what was actually kept.
                this.textBoxTemperature.Text = string.Format("{0:F1}", Units2.Units.ToFahrenheit(this.CurrentProject.Temperature));
                return;
            }
        }

        /// <summary>
        /// Ignored during RefreshFields and when the chosen preset equals the stored pressure;
        /// otherwise stores it and raises an Acoustics change.
        /// </summary>
        private void OnPressureChanged(object sender, EventArgs e)
        {
            if (this.updating)
                return;

            double value = ((Units2.LabeledValue)this.comboBoxPressure.SelectedItem).Value;
            if (Math.Abs(this.CurrentProject.Pressure - value) < double.Epsilon)
                return;

            this.CurrentProject.Pressure = value;
            this.CurrentProject.RaiseProperty(new ProjectChangedEventArgs2(Access.Acoustics));
        }

        /// <summary>
        /// Same flow as pressure, applied to humidity.
        /// </summary>
        private void OnHumidityChanged(object sender, EventArgs e)
        {
            if (this.updating)
                return;

            double value = ((Units2.LabeledValue)this.comboBoxHumidity.SelectedItem).Value;
            if (Math.Abs(this.CurrentProject.Humidity - value) <= double.Epsilon)
                return;

            this.CurrentProject.Humidity = value;
            this.CurrentProject.RaiseProperty(new ProjectChangedEventArgs2(Access.Acoustics));
        }


        private void OnNoiseLevelSettingsClick(object sender, EventArgs e)
        {
            var form = new NoiseLevelForm();

            form.Font = this.projectSettings.DefaultFont;
            // The dialog edits a clone, so cancelling leaves the project's model untouched.
            form.NoiseLevelModel = this.currentProject.NoiseLevelModel.Clone();

            if (form.ShowDialog(this) != DialogResult.OK)
                return;

            // On OK the edited clone is copied back and the project signals a save.
            form.NoiseLevelModel.CopyTo(this.currentProject.NoiseLevelModel);
            this.currentProject.RaiseSaved();
        }

        /// <summary>
        /// Opens the other-settings dialog exactly as its buttons do, for callers outside the
        /// panel.
        /// </summary>
        [Obsolete("INFO (JD): For FitNesse access.")]
        public void EditOtherSettings()
        {
            this.OnOtherSettingsClick(this, EventArgs.Empty);
        }

        private void OnOtherSettingsClick(object sender, EventArgs e)
        {
            var form = new ProjectSettingsForm();
            form.Font = this.projectSettings.DefaultFont;
            StaticState.ActiveDocument = form;
            
            // The dialog gets the three ear heights and a copy of the sound-source manager's
            // height limits, so the live limits change only after OK.
            form.LoadHeights(this.currentProject.EarHeightSitting, this.currentProject.EarHeightStanding, this.currentProject.EarHeightCustom);
            form.HeightLimits = new ScaleLimits();
            this.currentProject.SoundSourcesManager.Mode.CopyTo(form.HeightLimits);

            if (form.ShowDialog(this) != DialogResult.OK)
                return;

            // The heights are written back on every OK, even if the limits are unchanged.
            this.currentProject.EarHeightSitting = form.SittingHeight;
            this.currentProject.EarHeightStanding = form.StandingHeight;
            this.currentProject.EarHeightCustom = form.CustomHeight;
            // Identical limits return here, so settings are saved only when the limits change.
            if (this.currentProject.SoundSourcesManager.Mode.IsEqualTo(form.HeightLimits)) {
                return;
            }
            else {
                // Changed limits are applied, remembered as the last-used limits, committed, and
                // passed on to the selected source if there is one.
                form.HeightLimits.CopyTo(this.currentProject.SoundSourcesManager.Mode);
                MainForm.Settings2.LastLowerHeightLimit = form.HeightLimits.LowerLimit;
                MainForm.Settings2.LastUpperHeightLimit = form.HeightLimits.UpperLimit;
                this.currentProject.SoundSourcesManager.Commit();
                this.currentProject.SelectedSoundSource?.OnProjectChanged(this, Option.HeightLimitChanged, ProjectChangedStage.FromGUI);
            }

            MainForm.Settings2.Save();
        }

        private void OnNoiseLevelPanelResize(object sender, EventArgs e)
        {
            this.SuspendLayout();

            // Splits the panel width between the two buttons, with an 8-pixel gap and side margins
            // equal to the first button's offset. Example: a width of 300 and a Left of 6 give 300
            // - 12 - 8 = 280, so each button is 140 wide and the noise button starts at 6 + 140 +
            // 8 = 154.
            int buttonsWidth = this.panelNoiseLevel.Width - 2 * this.buttonOtherProjectSettings.Left - 8;
            this.buttonNoiseLevelSettings.Width = buttonsWidth / 2;
            this.buttonOtherProjectSettings.Width = buttonsWidth / 2;

            this.buttonNoiseLevelSettings.Left = this.buttonOtherProjectSettings.Left + this.buttonOtherProjectSettings.Width + 8;

            this.ResumeLayout();
        }

        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (Keys.Delete == e.KeyCode)
                ((TextBox)sender).Tag = true;
        }

        /// <summary>
        /// The static units event is detached whether or not disposing is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Units2.Units.UnitSystemChanged -= this.OnUnitsChanged;

            if (disposing && null != this.components) {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// All five text boxes share the same key and leave handlers, and both other-settings
        /// buttons share one click handler.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProjectPropertiesPanel));
            this.panel1 = new Panel();
            this.textBoxCompany = new TextBox();
            this.labelCompany = new Label();
            this.labelHumidity = new Label();
            this.labelPressure = new Label();
            this.comboBoxHumidity = new ComboBox();
            this.comboBoxPressure = new ComboBox();
            this.textBoxTemperature = new TextBox();
            this.labelTemperature = new Label();
            this.textBoxNotes = new TextBox();
            this.labelNotes = new Label();
            this.textBoxAuthor = new TextBox();
            this.labelAuthor = new Label();
            this.textBoxTitle = new TextBox();
            this.labelTitle = new Label();
            this.panelStandard = new Panel();
            this.buttonOtherProjectSettings2 = new Button();
            this.buttonOtherProjectSettings = new Button();
            this.buttonNoiseLevelSettings = new Button();
            this.panelNoiseLevel = new Panel();
            this.panel1.SuspendLayout();
            this.panelStandard.SuspendLayout();
            this.panelNoiseLevel.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.textBoxCompany);
            this.panel1.Controls.Add(this.labelCompany);
            this.panel1.Controls.Add(this.labelHumidity);
            this.panel1.Controls.Add(this.labelPressure);
            this.panel1.Controls.Add(this.comboBoxHumidity);
            this.panel1.Controls.Add(this.comboBoxPressure);
            this.panel1.Controls.Add(this.textBoxTemperature);
            this.panel1.Controls.Add(this.labelTemperature);
            this.panel1.Controls.Add(this.textBoxNotes);
            this.panel1.Controls.Add(this.labelNotes);
            this.panel1.Controls.Add(this.textBoxAuthor);
            this.panel1.Controls.Add(this.labelAuthor);
            this.panel1.Controls.Add(this.textBoxTitle);
            this.panel1.Controls.Add(this.labelTitle);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // textBoxCompany
            // 
            resources.ApplyResources(this.textBoxCompany, "textBoxCompany");
            this.textBoxCompany.Name = "textBoxCompany";
            this.textBoxCompany.KeyDown += this.OnTextBoxKeyDown;
            this.textBoxCompany.KeyPress += new KeyPressEventHandler(this.OnTextBoxKeyPress);
            this.textBoxCompany.Leave += this.OnTextBoxLeave;
            // 
            // labelCompany
            // 
            resources.ApplyResources(this.labelCompany, "labelCompany");
            this.labelCompany.Name = "labelCompany";
            // 
            // labelHumidity
            // 
            resources.ApplyResources(this.labelHumidity, "labelHumidity");
            this.labelHumidity.Name = "labelHumidity";
            // 
            // labelPressure
            // 
            resources.ApplyResources(this.labelPressure, "labelPressure");
            this.labelPressure.Name = "labelPressure";
            // 
            // comboBoxHumidity
            // 
            resources.ApplyResources(this.comboBoxHumidity, "comboBoxHumidity");
            this.comboBoxHumidity.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxHumidity.FormattingEnabled = true;
            this.comboBoxHumidity.Name = "comboBoxHumidity";
            this.comboBoxHumidity.SelectedIndexChanged += this.OnHumidityChanged;
            // 
            // comboBoxPressure
            // 
            resources.ApplyResources(this.comboBoxPressure, "comboBoxPressure");
            this.comboBoxPressure.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxPressure.FormattingEnabled = true;
            this.comboBoxPressure.Name = "comboBoxPressure";
            this.comboBoxPressure.SelectedIndexChanged += this.OnPressureChanged;
            // 
            // textBoxTemperature
            // 
            resources.ApplyResources(this.textBoxTemperature, "textBoxTemperature");
            this.textBoxTemperature.Name = "textBoxTemperature";
            this.textBoxTemperature.KeyDown += this.OnTextBoxKeyDown;
            this.textBoxTemperature.KeyPress += new KeyPressEventHandler(this.OnTextBoxKeyPress);
            this.textBoxTemperature.Leave += this.OnTextBoxLeave;
            // 
            // labelTemperature
            // 
            resources.ApplyResources(this.labelTemperature, "labelTemperature");
            this.labelTemperature.Name = "labelTemperature";
            // 
            // textBoxNotes
            // 
            resources.ApplyResources(this.textBoxNotes, "textBoxNotes");
            this.textBoxNotes.Name = "textBoxNotes";
            this.textBoxNotes.KeyDown += this.OnTextBoxKeyDown;
            this.textBoxNotes.KeyPress += new KeyPressEventHandler(this.OnTextBoxKeyPress);
            this.textBoxNotes.Leave += this.OnTextBoxLeave;
            // 
            // labelNotes
            // 
            resources.ApplyResources(this.labelNotes, "labelNotes");
            this.labelNotes.Name = "labelNotes";
            // 
            // textBoxAuthor
            // 
            resources.ApplyResources(this.textBoxAuthor, "textBoxAuthor");
            this.textBoxAuthor.Name = "textBoxAuthor";
            this.textBoxAuthor.KeyDown += this.OnTextBoxKeyDown;
            this.textBoxAuthor.KeyPress += new KeyPressEventHandler(this.OnTextBoxKeyPress);
            this.textBoxAuthor.Leave += this.OnTextBoxLeave;
            // 
            // labelAuthor
            // 
            resources.ApplyResources(this.labelAuthor, "labelAuthor");
            this.labelAuthor.Name = "labelAuthor";
            // 
            // textBoxTitle
            // 
            resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
            this.textBoxTitle.Name = "textBoxTitle";
            this.textBoxTitle.KeyDown += this.OnTextBoxKeyDown;
            this.textBoxTitle.KeyPress += new KeyPressEventHandler(this.OnTextBoxKeyPress);
            this.textBoxTitle.Leave += this.OnTextBoxLeave;
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // panelStandard
            // 
            this.panelStandard.Controls.Add(this.buttonOtherProjectSettings2);
            resources.ApplyResources(this.panelStandard, "panelStandard");
            this.panelStandard.Name = "panelStandard";
            // 
            // buttonOtherProjectSettings2
            // 
            resources.ApplyResources(this.buttonOtherProjectSettings2, "buttonOtherProjectSettings2");
            this.buttonOtherProjectSettings2.Name = "buttonOtherProjectSettings2";
            this.buttonOtherProjectSettings2.UseVisualStyleBackColor = true;
            this.buttonOtherProjectSettings2.Click += this.OnOtherSettingsClick;
            // 
            // buttonOtherProjectSettings
            // 
            resources.ApplyResources(this.buttonOtherProjectSettings, "buttonOtherProjectSettings");
            this.buttonOtherProjectSettings.Name = "buttonOtherProjectSettings";
            this.buttonOtherProjectSettings.UseVisualStyleBackColor = true;
            this.buttonOtherProjectSettings.Click += this.OnOtherSettingsClick;
            // 
            // buttonNoiseLevelSettings
            // 
            resources.ApplyResources(this.buttonNoiseLevelSettings, "buttonNoiseLevelSettings");
            this.buttonNoiseLevelSettings.Name = "buttonNoiseLevelSettings";
            this.buttonNoiseLevelSettings.UseVisualStyleBackColor = true;
            this.buttonNoiseLevelSettings.Click += this.OnNoiseLevelSettingsClick;
            // 
            // panelNoiseLevel
            // 
            this.panelNoiseLevel.Controls.Add(this.buttonNoiseLevelSettings);
            this.panelNoiseLevel.Controls.Add(this.buttonOtherProjectSettings);
            resources.ApplyResources(this.panelNoiseLevel, "panelNoiseLevel");
            this.panelNoiseLevel.Name = "panelNoiseLevel";
            this.panelNoiseLevel.Resize += this.OnNoiseLevelPanelResize;
            // 
            // $this
            // 
            this.AutoHidePortion = 307D;
            this.AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelStandard);
            this.Controls.Add(this.panelNoiseLevel);
            this.DockAreas = DockAreas.Float | DockAreas.DockLeft | DockAreas.DockRight;
            this.HideOnClose = true;
            this.Name = "DockContentProjectProperties";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelStandard.ResumeLayout(false);
            this.panelNoiseLevel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
