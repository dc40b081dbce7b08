/*
 * Edits the position, orientation and label of the loudspeaker currently selected in the project
 * and hosts its filter and input-configuration editors. Selection changes swap the edited
 * loudspeaker, commit any pending text-box edit to the previous one, and rebuild the filter and
 * input-configuration editors. Each position or angle text box keeps a dirty flag in its Tag;
 * typing sets it, and Enter or leaving the box applies the parsed value to the model and raises a
 * project-changed notification. Unit, offset and project changes refill the text boxes from the
 * model under a shared lock.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using BRASATRA.Focus.Model;
using BRASATRA.Focus.GUI.WinForms;
using BRASATRA.Focus.GUI.Interfaces;
using ProjectChangedStage = BRASATRA.Focus.Model.ProjectChangedStage;

namespace Licensing
{
    /// <summary>
    /// User control for setting loudspeaker properties.
    /// Changes are only applied when the enter key is pressed, or when focus or selection changes.
    /// </summary>
    internal class SoundSourceLoudspeakerEditor : UserControl, s4fgi.IPolarityEditorView, s4fgi.ISourceEditorStatusView
    {
        #region Fields

        /// <summary>
        /// Serializes the segment read-and-write-back in InvalidateProperties and
        /// loudspeakersSelectedChanged, which may be triggered by different event sources.
        /// </summary>
        private readonly object _syncRoot = new object();

        /// <summary>
        /// Source of the selected sound source and of the selection and change events this editor
        /// listens to.
        /// </summary>
        private readonly IDocumentState _project;
        private readonly s4fgi.GainDelayPolarityEditorViewFactory _gainDelayPolarityEditorViewFactory;
        private readonly IConfigLoader _loudspeakerInputConfigurationsFactory;
        private readonly IHandleFactory _inputConfigurationsEditorControllerFactory;

        /// <summary>
        /// Loudspeaker being edited; null when the selection is not a LoudspeakerSource, in which
        /// case every handler returns early.
        /// </summary>
        private LoudspeakerSource _loudspeaker;

        /// <summary>
        /// Created per selected loudspeaker in InvalidateFilters and disposed before it is
        /// replaced.
        /// </summary>
        private FilterBankSync _filterBankSync;
        private List<FilterCondition> _segments;
        /// <summary>
        /// View produced by _filterBankSync, kept so it can be removed from _panelVirtualEq when
        /// the filters are rebuilt.
        /// </summary>
        private UserControl _virtualEqControl;
        /// <summary>
        /// Owned by this control: created in UpdateUserInterface and disposed in
        /// ClearInputConfigurations.
        /// </summary>
        private IHandleScope _inputConfigurationsController;

        #endregion

        #region Designer Fields

        private IContainer components;
        private Label labelPositionX;
        private TextBox textBoxPositionX;
        private GroupBox groupBoxPosition;
        private TextBox textBoxPositionZ;
        private TextBox textBoxPositionY;
        private Label labelPositionZ;
        private Label labelPositionY;
        private Label labelAngleVertical;
        private TextBox textBoxAngleVertical;
        private Label labelAngleHorizontal;
        private TextBox textBoxAngleHorizontal;
        private Panel panel1;
        private Panel panel2;
        private TableLayoutPanel tableLayoutPanel1;
        private Button buttonHeightLimit;
        private GroupBox groupBoxWarnings;
        private GroupBox groupBoxFilterDefinitions;
        private TextBox textBoxAngleRot;
        private Label labelAngleRot;
        private Label labelSourceLabel;
        private TextBox textBoxSourceLabel;
        private Panel _panelfilterSettings;
        private GroupBox groupBox1;
        private Label modelName;
        private Label modelHeader;
        private Panel spacer1;
        private Panel spacer2;
        private Panel spacer3;
        private Panel spacer4;
        private Panel _panelVirtualEq;

        #endregion

        #region Events

        /// <summary>
        /// Raised only by the height-limit button; subscribers decide what the click does.
        /// </summary>
        public event EventHandler Changed;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundSourceLoudspeakerEditor"/> class.
        /// </summary>
        /// <param name="project">Project causing the panel to be shown.</param>
        public SoundSourceLoudspeakerEditor(IDocumentState project, s4fgi.GainDelayPolarityEditorViewFactory gainDelayPolarityEditorViewFactory, IConfigLoader loudspeakerInputConfigurationsFactory, IHandleFactory inputConfigurationsEditorControllerFactory)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(project, "project");
            Validation.ArgumentGuard.ThrowIfNullNamed(gainDelayPolarityEditorViewFactory, "gainDelayPolarityEditorViewFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(loudspeakerInputConfigurationsFactory, "loudspeakerInputConfigurationsFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(inputConfigurationsEditorControllerFactory, "inputConfigurationsEditorControllerFactory");

            _project = project;
            _gainDelayPolarityEditorViewFactory = gainDelayPolarityEditorViewFactory;
            _loudspeakerInputConfigurationsFactory = loudspeakerInputConfigurationsFactory;
            _inputConfigurationsEditorControllerFactory = inputConfigurationsEditorControllerFactory;

            InitializeComponent();

            // No loudspeaker is selected yet, so this returns at once; the boxes are filled once
            // SelectionChanged sets _loudspeaker.
            InvalidateProperties();

            // Unit or offset changes alter how stored metres are shown, so both trigger a refill
            // of the text boxes.
            Units2.Units.UnitSystemChanged += UnitStringChanged;
            Persistence2.OffsetTracker.OffsetChanged += HandleAngularUnitChanged;
            ThemeManager.ProjectEvents.LoudspeakersSelectedChanged += loudspeakersSelectedChanged;

            // The two project subscriptions must be removed again in Dispose, together with the
            // three above.
            _project.OwnerChanged += SelectionChanged;
            _project.ObjectChangedEvent += PropertiesChanged;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Text of the model label, as last set by SetModelName.
        /// </summary>
        public string ModelName
        {
            get
            {
                return modelName.Text;
            }
        }

        [Obsolete("Fitnesse test runner access.")]
        internal string SourceLabelText
        {
            get
            {
                return textBoxSourceLabel.Text;
            }
        }

        [Obsolete("Fitnesse test runner access.")]
        internal string PositionXText
        {
            get
            {
                return textBoxPositionX.Text;
            }
            // Simulates a user edit: set the text, mark the box dirty, then commit as if focus had
            // left it. The other position and angle setters below follow the same steps.
            set
            {
                textBoxPositionX.Text = value;
                textBoxPositionX.Tag = true;
                LoudspeakerPropertiesChanged(textBoxPositionX, null);
            }
        }

        [Obsolete("Fitnesse test runner access.")]
        internal string PositionYText
        {
            get
            {
                return textBoxPositionY.Text;
            }
            set
            {
                textBoxPositionY.Text = value;
                textBoxPositionY.Tag = true;
                LoudspeakerPropertiesChanged(textBoxPositionY, null);
            }
        }

        [Obsolete("Fitnesse test runner access.")]
        internal string PositionZText
        {
            get
            {
                return textBoxPositionZ.Text;
            }
            set
            {
                textBoxPositionZ.Text = value;
                textBoxPositionZ.Tag = true;
                LoudspeakerPropertiesChanged(textBoxPositionZ, null);
            }
        }

        [Obsolete("Fitnesse test runner access.")]
        internal string AngleHorizontalText
        {
            get
            {
                return textBoxAngleHorizontal.Text;
            }
            set
            {
                textBoxAngleHorizontal.Text = value;
                textBoxAngleHorizontal.Tag = true;
                LoudspeakerPropertiesChanged(textBoxAngleHorizontal, null);
            }
        }

        [Obsolete("Fitnesse test runner access.")]
        internal string AngleVerticalText
        {
            get
            {
                return textBoxAngleVertical.Text;
            }
            set
            {
                textBoxAngleVertical.Text = value;
                textBoxAngleVertical.Tag = true;
                LoudspeakerPropertiesChanged(textBoxAngleVertical, null);
            }
        }

        [Obsolete("Fitnesse test runner access.")]
        internal string AngleRotText
        {
            get
            {
                return textBoxAngleRot.Text;
            }
            set
            {
                textBoxAngleRot.Text = value;
                textBoxAngleRot.Tag = true;
                LoudspeakerPropertiesChanged(textBoxAngleRot, null);
            }
        }

        #endregion

        #region Public Methods

        public void SetModelName(string name)
        {
            modelName.Text = name;
        }

        /// <summary>
        /// Replaces any previous warning control; the argument must be a Control or the cast throws
        /// InvalidCastException.
        /// </summary>
        public void SetWarningControl(object warningControl)
        {
            groupBoxWarnings.Controls.Clear();
            Control control = (Control)warningControl;
            control.Dock = DockStyle.Top;
            groupBoxWarnings.Controls.Add(control);
        }

        public void ShowWarnings()
        {
            groupBoxWarnings.Visible = true;
        }

        public void HideWarnings()
        {
            groupBoxWarnings.Visible = false;
        }

        [Obsolete("Fitnesse test runner access.")]
        public Control WarningsControl
        {
            get
            {
                return groupBoxWarnings;
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// The flag is not used; any unit-system change just refreshes the displayed values.
        /// </summary>
        private void UnitStringChanged(bool value)
        {
            InvalidateProperties();
        }
        private void HandleAngularUnitChanged()
        {
            InvalidateProperties();
        }
        /// <summary>
        /// Handles the SelectionChanged event of the Doc control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void SelectionChanged(object sender, EventArgs e)
        {
            // Commit the active text box first, while _loudspeaker still points at the old
            // selection, so a half-typed value is not lost or written to the new loudspeaker.
            FinalizeEditing();
            // Non-loudspeaker selections yield null here, which makes the refresh calls below
            // clear or skip the editors.
            _loudspeaker = _project.SelectedSoundSource as LoudspeakerSource;

            InvalidateProperties();
            InvalidateFilters();
            UpdateInputConfigurations();
        }

        /// <summary>
        /// Refreshes the boxes after any project object change, including ones this editor raised
        /// itself.
        /// </summary>
        private void PropertiesChanged(object sender, ProjectStageChangeArgs e)
        {
            if (_loudspeaker == null)
            {
                return;
            }
            InvalidateProperties();
        }

        /// <summary>
        /// Handles the Changed event of the LoudspeakerProperties control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void LoudspeakerPropertiesChanged(object sender, EventArgs e)
        {
            // Shared commit routine for Leave, Enter and FinalizeEditing; it identifies the field
            // by comparing sender to each text box.
            if (_loudspeaker == null)
            {
                return;
            }

            var textBox = (TextBox)sender;
            // Position and angle boxes get Tag = true from key handlers; the label box gets its
            // label string from FillTextBoxes, so it passes this check after each refill.
            if (textBox.Tag == null)  // Indicates whether the content has been changed.
            {
                return;
            }
            // Clearing before applying means a Leave that follows an Enter finds no pending change
            // and does nothing.
            textBox.Tag = null;

            // Source label may be changed even if not valid loudspeaker.
            if (textBoxSourceLabel.Equals(sender))
            {
                // ChangeSourceLabel notifies only when the text differs; the call below notifies
                // regardless.
                ChangeSourceLabel(textBoxSourceLabel.Text);
                _loudspeaker.OnProjectChanged(this, Option.LabelChanged, ProjectChangedStage.FromGUI);
                return;
            }

			// Position
			if (textBoxPositionX.Equals(sender))
			{
				// Reverses FillTextBoxes: the displayed value is parsed, converted from the
				// current unit system to metric, then the X offset is added back. The current
				// stored X is passed to ParseDoubleOr as the alternative value.
				_loudspeaker.End.X = Persistence2.OffsetTracker.AddOffsetX(Units2.Units.ToMetricLength(Persistence2.Helpers.ParseDoubleOr(textBoxPositionX.Text, _loudspeaker.End.X)));
                _loudspeaker.OnProjectChanged(this, Option.PositionChanged, ProjectChangedStage.FromGUI);
                return;
			}
			else if (textBoxPositionY.Equals(sender))
			{
				_loudspeaker.End.Y = Persistence2.OffsetTracker.AddOffsetY(Units2.Units.ToMetricLength(Persistence2.Helpers.ParseDoubleOr(textBoxPositionY.Text, _loudspeaker.End.Y)));
                _loudspeaker.OnProjectChanged(this, Option.PositionChanged, ProjectChangedStage.FromGUI);
                return;
			}
			else if (textBoxPositionZ.Equals(sender))
			{
                // Height has no offset, only the unit conversion, and raises HeightChanged rather
                // than PositionChanged.
                _loudspeaker.End.Z = Units2.Units.ToMetricLength(Persistence2.Helpers.ParseDoubleOr(textBoxPositionZ.Text, _loudspeaker.End.Z));
                _loudspeaker.OnProjectChanged(this, Option.HeightChanged, ProjectChangedStage.FromGUI);

                // The committed height is also written to the settings' SoundSourceDefaultHeight.
                MainForm.Settings2.SoundSourceDefaultHeight = _loudspeaker.End.Z;
                return;
			}

			// Angles.
			if (textBoxAngleHorizontal.Equals(sender))
			{
				// Angles are stored in degrees and need no unit or offset conversion.
				_loudspeaker.Start.Horizontal.Degrees = Persistence2.Helpers.ParseDoubleOr(textBoxAngleHorizontal.Text, _loudspeaker.Start.Horizontal.Degrees);
                _loudspeaker.OnProjectChanged(this, Option.AzimuthChanged, ProjectChangedStage.FromGUI);
                return;
			}
			else if (textBoxAngleVertical.Equals(sender))
			{
				double angleDegrees = Persistence2.Helpers.ParseDoubleOr(textBoxAngleVertical.Text, _loudspeaker.Start.Vertical.Degrees);
				// Tilt is limited to ±90 degrees; for example an entry of 120 becomes 90 and -135
				// becomes -90.
				angleDegrees = Clamp(angleDegrees, -90, 90);

				_loudspeaker.Start.Vertical.Degrees = angleDegrees;
				// At ±90 degrees tilt the roll is forced to zero, so the two stay consistent
				// whichever box was edited last.
				if (IsVertical(_loudspeaker))
				{
					_loudspeaker.Start.Rotation.Degrees = 0.0;
				}
                _loudspeaker.OnProjectChanged(this, Option.TiltChanged, ProjectChangedStage.FromGUI);
                return;
			}
			else if (textBoxAngleRot.Equals(sender))
			{
				// Roll raises TiltChanged, the same notification as the vertical angle.
				ApplyRoll();
			}
        }

        /// <summary>
        /// Applies the roll box; for a vertical loudspeaker the entry is ignored, e.g. tilt -90 and
        /// text 45 stores 0.
        /// </summary>
        private void ApplyRoll()
        {
            if (IsVertical(_loudspeaker))
            {
                _loudspeaker.Start.Rotation.Degrees = 0.0;
            }
            else
            {
                _loudspeaker.Start.Rotation.Degrees = Persistence2.Helpers.ParseDoubleOr(textBoxAngleRot.Text, _loudspeaker.Start.Rotation.Degrees);
            }

            _loudspeaker.OnProjectChanged(this, Option.TiltChanged, ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// With the clamp in the tilt branch this holds only for exactly 90 or -90 degrees.
        /// </summary>
        private static bool IsVertical(LoudspeakerSource loudspeaker)
        {
            return Math.Abs(loudspeaker.Start.Vertical.Degrees) >= 90.0;
        }

        /// <summary>
        /// Bounds value to [minimum, maximum]; Clamp(-100, -90, 90) returns -90.
        /// </summary>
        private static double Clamp(double value, int minimum, int maximum)
        {
            return Math.Max(minimum, Math.Min(maximum, value));
        }

        /// <summary>
        /// Delete changes the text without raising KeyPress, so it sets the dirty flag here.
        /// </summary>
        private void TextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                ((TextBox)sender).Tag = true;
            }
        }

        private void TextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter commits immediately; any other character marks the box dirty.
            if (e.KeyChar == '\r')
            {
                LoudspeakerPropertiesChanged(sender, (EventArgs)e);
                // Handled stops the carriage return from being processed further by the text box.
                e.Handled = true;
            }
            else
            {
                ((TextBox)sender).Tag = true;
            }
        }

        /// <summary>
        /// Re-reads the segments and writes them back under the lock, without refilling the text
        /// boxes.
        /// </summary>
        private void loudspeakersSelectedChanged()
        {
            lock (_syncRoot)
            {
                if (_loudspeaker == null)
                {
                    return;
                }
                _segments = _loudspeaker.Segments;
                _loudspeaker.SetSegments(_segments);
            }
        }

        /// <summary>
        /// Forwards the button click to Changed subscribers with empty event args.
        /// </summary>
        private void HeightLimitClicked(object sender, EventArgs e)
        {
            if (Changed != null)
                Changed(this, new EventArgs());
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Commits the focused text box only; a pending edit in an unfocused box stays uncommitted.
        /// </summary>
        private void FinalizeEditing()
        {
            var activeControl = ActiveControl;
            if (_loudspeaker != null && activeControl is TextBox)
            {
                LoudspeakerPropertiesChanged(activeControl, new EventArgs());
            }
        }

        /// <summary>
        /// Round-trips the segments through SetSegments, then rewrites every text box from the
        /// model, all under the lock.
        /// </summary>
        private void InvalidateProperties()
        {
            lock (_syncRoot)
            {
                if (_loudspeaker == null)
                {
                    return;
                }
                _segments = _loudspeaker.Segments;
                _loudspeaker.SetSegments(_segments);
                FillTextBoxes();
            }
        }

        /// <summary>
        /// Recreates the filter editor of the current loudspeaker.
        /// </summary>
        private void InvalidateFilters()
        {  
            // Disposes the previous synchronizer and detaches its view before building a new one,
            // so only one filter view is ever in the panel.
            if (_filterBankSync != null)
            {
                _filterBankSync.Dispose();
                _panelVirtualEq.Controls.Remove(_virtualEqControl);
            }

            // Only create the user control if a loudspeaker is selected.
            if (_loudspeaker == null)
            {
                return;
            }
            // Binds the new filter view to the selected loudspeaker's session timeline and the
            // project.
            _filterBankSync = new FilterBankSync(_loudspeaker.Session.Timeline, _gainDelayPolarityEditorViewFactory.CreateView(), _project);
            _virtualEqControl = (UserControl)_filterBankSync.GetView();
            _virtualEqControl.Dock = DockStyle.Top;
            _panelVirtualEq.Controls.Add(_virtualEqControl);
        }

        /// <summary>
        /// Sets the values in the text boxes.
        /// </summary>
        private void FillTextBoxes()
        {
            if (_loudspeaker == null)
            {
                return;
            }

            // Values are shown with two decimals, e.g. 12.3456 becomes "12.35".
            textBoxAngleHorizontal.Text = string.Format("{0:F2}", _loudspeaker.Start.Horizontal.Degrees);
            textBoxAngleVertical.Text = string.Format("{0:F2}", _loudspeaker.Start.Vertical.Degrees);
            textBoxAngleRot.Text = string.Format("{0:F2}", _loudspeaker.Start.Rotation.Degrees);

			// X and Y have the offset subtracted before unit conversion;
			// LoudspeakerPropertiesChanged applies the inverse.
			textBoxPositionX.Text = string.Format("{0:F2}", Units2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetX(_loudspeaker.End.X)));
			textBoxPositionY.Text = string.Format("{0:F2}", Units2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetY(_loudspeaker.End.Y)));
			textBoxPositionZ.Text = string.Format("{0:F2}", Units2.Units.ToImperialLength(_loudspeaker.End.Z));
			// Labels are rebuilt here so their unit suffix follows unit-system changes.
			labelPositionX.Text = string.Format(BRASATRA.Focus.Strings.LabelPosX, Units2.Units.LengthSuffix);
			labelPositionY.Text = string.Format(BRASATRA.Focus.Strings.LabelPosY, Units2.Units.LengthSuffix);
			labelPositionZ.Text = string.Format(BRASATRA.Focus.Strings.LabelPosZ, Units2.Units.LengthSuffix);

            textBoxSourceLabel.Text = _loudspeaker.Label;
            // Storing the label in Tag makes the next Leave of the label box pass the dirty check.
            textBoxSourceLabel.Tag = _loudspeaker.Label;
        }

        /// <summary>
        /// Clears the input configurations of the loudspeakers. After clearing, updates the interface 
        /// for new input configurations.
        /// </summary>
        private void UpdateInputConfigurations()
        {
            // The old controller is always released first, so a deselection leaves the panel
            // empty.
            ClearInputConfigurations();

            if (_loudspeaker == null)
            {
                return;
            }
            UpdateUserInterface();
        }

        /// <summary>
        /// Clears the input configurations of the loudspeakers.
        /// </summary>
        private void ClearInputConfigurations()
        {
            // Nothing to release before the first selection or after a previous clear.
            if (_inputConfigurationsController == null)
            {
                return;
            }

            // The hosted control is removed before its controller is disposed.
            _panelfilterSettings.Controls.Clear();

            _inputConfigurationsController.Dispose();
            _inputConfigurationsController = null;
        }

        private void UpdateUserInterface()
        {
            // Layout is suspended while the new control is created and docked, then resumed once.
            SuspendLayout();

            // Get the source specific classes and the generic gain, delay, polarity user controls.
            _inputConfigurationsController = _inputConfigurationsEditorControllerFactory.CreateController(_loudspeakerInputConfigurationsFactory.LoadConfig(_loudspeaker));
            // The controller's SelectedValue must be a Control; it is docked at the top of the
            // filter-settings panel.
            Control control = (Control)_inputConfigurationsController.SelectedValue;
            control.Dock = DockStyle.Top;
            _panelfilterSettings.Controls.Add(control);

            ResumeLayout();
        }

        #endregion

        #region Tools

        private void ChangeSourceLabel(string label)
        {
            if (_loudspeaker == null)
            {
                return;
            }

            // Equal labels cause no model change and no notification.
            if (_loudspeaker.Label != label)
            {
                _loudspeaker.Label = label;
                // Keeps Tag equal to the applied label, as FillTextBoxes does.
                textBoxSourceLabel.Tag = label;
                _loudspeaker.OnProjectChanged(this, Option.LabelChanged, ProjectChangedStage.FromGUI);

            }

        }

        /// <summary>
        /// Helper method used for fitness testing of label text box method.
        /// </summary>
        [Obsolete("Fitnesse test runner access.")]
        public void SetSourceLabel(string label)
        {
            ChangeSourceLabel(label);
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // Detaches every handler attached in the constructor, whether or not disposing is
            // true, so the event sources no longer call into this control.
            Units2.Units.UnitSystemChanged -= UnitStringChanged;
            Persistence2.OffsetTracker.OffsetChanged -= HandleAngularUnitChanged;
            ThemeManager.ProjectEvents.LoudspeakersSelectedChanged -= loudspeakersSelectedChanged;

            _project.OwnerChanged -= SelectionChanged;
            _project.ObjectChangedEvent -= PropertiesChanged;

            // Designer-created components are released only on explicit disposal.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer

        /// <summary>
        /// Builds the child controls and reads their layout from the resource file. Every position
        /// and angle box gets KeyDown, KeyPress and Leave handlers for the dirty-flag and commit
        /// scheme; the label box only gets Leave, so it commits on leaving but never on Enter.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SoundSourceLoudspeakerEditor));
            this.labelPositionX = new Label();
            this.textBoxPositionX = new TextBox();
            this.groupBoxPosition = new GroupBox();
            this.buttonHeightLimit = new Button();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel2 = new Panel();
            this.textBoxAngleRot = new TextBox();
            this.labelAngleRot = new Label();
            this.textBoxAngleHorizontal = new TextBox();
            this.labelAngleVertical = new Label();
            this.textBoxAngleVertical = new TextBox();
            this.labelAngleHorizontal = new Label();
            this.panel1 = new Panel();
            this.labelPositionZ = new Label();
            this.textBoxPositionZ = new TextBox();
            this.labelPositionY = new Label();
            this.textBoxPositionY = new TextBox();
            this.groupBoxWarnings = new GroupBox();
            this.groupBoxFilterDefinitions = new GroupBox();
            this._panelfilterSettings = new Panel();
            this._panelVirtualEq = new Panel();
            this.labelSourceLabel = new Label();
            this.textBoxSourceLabel = new TextBox();
            this.groupBox1 = new GroupBox();
            this.modelName = new Label();
            this.modelHeader = new Label();
            this.spacer1 = new Panel();
            this.spacer2 = new Panel();
            this.spacer3 = new Panel();
            this.spacer4 = new Panel();
            this.groupBoxPosition.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBoxFilterDefinitions.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.labelPositionX, "labelPositionX");
            this.labelPositionX.Name = "labelPositionX";

            resources.ApplyResources(this.textBoxPositionX, "textBoxPositionX");
            this.textBoxPositionX.Name = "textBoxPositionX";
            this.textBoxPositionX.KeyDown += new KeyEventHandler(this.TextBoxKeyDown);
            this.textBoxPositionX.KeyPress += new KeyPressEventHandler(this.TextBoxKeyPress);
            this.textBoxPositionX.Leave += new EventHandler(this.LoudspeakerPropertiesChanged);

            this.groupBoxPosition.Controls.Add(this.buttonHeightLimit);
            this.groupBoxPosition.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.groupBoxPosition, "groupBoxPosition");
            this.groupBoxPosition.Name = "groupBoxPosition";
            this.groupBoxPosition.TabStop = false;

            resources.ApplyResources(this.buttonHeightLimit, "buttonHeightLimit");
            this.buttonHeightLimit.Name = "buttonHeightLimit";
            this.buttonHeightLimit.UseVisualStyleBackColor = true;
            this.buttonHeightLimit.Click += new EventHandler(this.HeightLimitClicked);

            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";

            this.panel2.Controls.Add(this.textBoxAngleRot);
            this.panel2.Controls.Add(this.labelAngleRot);
            this.panel2.Controls.Add(this.textBoxAngleHorizontal);
            this.panel2.Controls.Add(this.labelAngleVertical);
            this.panel2.Controls.Add(this.textBoxAngleVertical);
            this.panel2.Controls.Add(this.labelAngleHorizontal);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";

            resources.ApplyResources(this.textBoxAngleRot, "textBoxAngleRot");
            this.textBoxAngleRot.Name = "textBoxAngleRot";
            this.textBoxAngleRot.KeyDown += new KeyEventHandler(this.TextBoxKeyDown);
            this.textBoxAngleRot.KeyPress += new KeyPressEventHandler(this.TextBoxKeyPress);
            this.textBoxAngleRot.Leave += new EventHandler(this.LoudspeakerPropertiesChanged);

            resources.ApplyResources(this.labelAngleRot, "labelAngleRot");
            this.labelAngleRot.Name = "labelAngleRot";

            resources.ApplyResources(this.textBoxAngleHorizontal, "textBoxAngleHorizontal");
            this.textBoxAngleHorizontal.Name = "textBoxAngleHorizontal";
            this.textBoxAngleHorizontal.KeyDown += new KeyEventHandler(this.TextBoxKeyDown);
            this.textBoxAngleHorizontal.KeyPress += new KeyPressEventHandler(this.TextBoxKeyPress);
            this.textBoxAngleHorizontal.Leave += new EventHandler(this.LoudspeakerPropertiesChanged);

            resources.ApplyResources(this.labelAngleVertical, "labelAngleVertical");
            this.labelAngleVertical.Name = "labelAngleVertical";

            resources.ApplyResources(this.textBoxAngleVertical, "textBoxAngleVertical");
            this.textBoxAngleVertical.Name = "textBoxAngleVertical";
            this.textBoxAngleVertical.KeyDown += new KeyEventHandler(this.TextBoxKeyDown);
            this.textBoxAngleVertical.KeyPress += new KeyPressEventHandler(this.TextBoxKeyPress);
            this.textBoxAngleVertical.Leave += new EventHandler(this.LoudspeakerPropertiesChanged);

            resources.ApplyResources(this.labelAngleHorizontal, "labelAngleHorizontal");
            this.labelAngleHorizontal.Name = "labelAngleHorizontal";

            this.panel1.Controls.Add(this.labelPositionZ);
            this.panel1.Controls.Add(this.textBoxPositionZ);
            this.panel1.Controls.Add(this.labelPositionY);
            this.panel1.Controls.Add(this.textBoxPositionX);
            this.panel1.Controls.Add(this.labelPositionX);
            this.panel1.Controls.Add(this.textBoxPositionY);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";

            resources.ApplyResources(this.labelPositionZ, "labelPositionZ");
            this.labelPositionZ.Name = "labelPositionZ";

            resources.ApplyResources(this.textBoxPositionZ, "textBoxPositionZ");
            this.textBoxPositionZ.Name = "textBoxPositionZ";
            this.textBoxPositionZ.KeyDown += new KeyEventHandler(this.TextBoxKeyDown);
            this.textBoxPositionZ.KeyPress += new KeyPressEventHandler(this.TextBoxKeyPress);
            this.textBoxPositionZ.Leave += new EventHandler(this.LoudspeakerPropertiesChanged);

            resources.ApplyResources(this.labelPositionY, "labelPositionY");
            this.labelPositionY.Name = "labelPositionY";

            resources.ApplyResources(this.textBoxPositionY, "textBoxPositionY");
            this.textBoxPositionY.Name = "textBoxPositionY";
            this.textBoxPositionY.KeyDown += new KeyEventHandler(this.TextBoxKeyDown);
            this.textBoxPositionY.KeyPress += new KeyPressEventHandler(this.TextBoxKeyPress);
            this.textBoxPositionY.Leave += new EventHandler(this.LoudspeakerPropertiesChanged);

            resources.ApplyResources(this.groupBoxWarnings, "groupBoxWarnings");
            this.groupBoxWarnings.Name = "groupBoxWarnings";
            this.groupBoxWarnings.TabStop = false;

            resources.ApplyResources(this.groupBoxFilterDefinitions, "groupBoxFilterDefinitions");
            this.groupBoxFilterDefinitions.BackColor = SystemColors.Control;
            this.groupBoxFilterDefinitions.Controls.Add(this._panelfilterSettings);
            this.groupBoxFilterDefinitions.Controls.Add(this._panelVirtualEq);
            this.groupBoxFilterDefinitions.Name = "groupBoxFilterDefinitions";
            this.groupBoxFilterDefinitions.TabStop = false;

            resources.ApplyResources(this._panelfilterSettings, "_panelfilterSettings");
            this._panelfilterSettings.BackColor = SystemColors.Control;
            this._panelfilterSettings.Name = "_panelfilterSettings";

            resources.ApplyResources(this._panelVirtualEq, "_panelVirtualEq");
            this._panelVirtualEq.BackColor = SystemColors.Control;
            this._panelVirtualEq.Name = "_panelVirtualEq";

            resources.ApplyResources(this.labelSourceLabel, "labelSourceLabel");
            this.labelSourceLabel.Name = "labelSourceLabel";

            resources.ApplyResources(this.textBoxSourceLabel, "textBoxSourceLabel");
            this.textBoxSourceLabel.Name = "textBoxSourceLabel";
            this.textBoxSourceLabel.Leave += new EventHandler(this.LoudspeakerPropertiesChanged);

            this.groupBox1.Controls.Add(this.modelName);
            this.groupBox1.Controls.Add(this.modelHeader);
            this.groupBox1.Controls.Add(this.textBoxSourceLabel);
            this.groupBox1.Controls.Add(this.labelSourceLabel);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;

            resources.ApplyResources(this.modelName, "modelName");
            this.modelName.Name = "modelName";

            resources.ApplyResources(this.modelHeader, "modelHeader");
            this.modelHeader.Name = "modelHeader";

            resources.ApplyResources(this.spacer1, "spacer1");
            this.spacer1.Name = "spacer1";

            resources.ApplyResources(this.spacer2, "spacer2");
            this.spacer2.Name = "spacer2";

            resources.ApplyResources(this.spacer3, "spacer3");
            this.spacer3.Name = "spacer3";

            resources.ApplyResources(this.spacer4, "spacer4");
            this.spacer4.Name = "spacer4";

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.groupBoxWarnings);
            this.Controls.Add(this.spacer4);
            this.Controls.Add(this.spacer3);
            this.Controls.Add(this.groupBoxFilterDefinitions);
            this.Controls.Add(this.spacer2);
            this.Controls.Add(this.groupBoxPosition);
            this.Controls.Add(this.spacer1);
            this.Controls.Add(this.groupBox1);
            this.Name = "ControlSoundSourceLoudspeaker";
            this.groupBoxPosition.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBoxFilterDefinitions.ResumeLayout(false);
            this.groupBoxFilterDefinitions.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
