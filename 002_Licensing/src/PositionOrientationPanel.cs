/*
 * Shows and edits a sound source's position and orientation in numeric text boxes. Values flow out
 * through UpdateValues, which converts model lengths with Units and subtracts the OffsetTracker
 * origin from X and Y. Committed entries flow back through the Entered handlers, which reverse
 * those steps, write the model and call OnProjectChanged with a matching change option. Refreshes
 * come from the source's Changed3 notices filtered by RelevantOptions and from the static
 * unit-system and offset events. The tilt warning icon is recomputed with the values, and the
 * internal properties run the same write path as a user commit.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Persistence2;
using BRASATRA.Focus;
using BRASATRA.Focus.Model;
using S4.GUI.WinForms.ExtendedControls;

namespace Licensing
{
    internal class PositionOrientationPanel : UserControl
    {
        /// <summary>
        /// A notice counts when its change type carries any of these flags; other changes skip the
        /// refresh.
        /// </summary>
        private static readonly Option[] RelevantOptions =
        {
            Option.PositionChanged,
            Option.HeightChanged,
            Option.ConfigurationChanged,
            Option.AzimuthChanged,
            Option.TiltChanged,
            Option.ConfigurationChanged
        };

        private IEditableSoundSource _soundSource;
        /// <summary>
        /// Run by the height limit button, so SetHeightLimitAction has to be called before that
        /// button is clicked.
        /// </summary>
        private Action _showHeightLimitView;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox _groupBoxPosition;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelPosition;
        private System.Windows.Forms.Panel _panel1;
        private System.Windows.Forms.Label _labelPositionX;
        private NumericTextBox _textBoxPositionZ;
        private NumericTextBox _textBoxPositionX;
        private System.Windows.Forms.Label _labelPositionZ;
        private NumericTextBox _textBoxPositionY;
        private System.Windows.Forms.Label _labelPositionY;
        private System.Windows.Forms.Panel _panel2;
        private System.Windows.Forms.PictureBox _tiltWarning;
        private System.Windows.Forms.Button _buttonHeightLimit;
        private System.Windows.Forms.Label _labelAngleVertical;
        private NumericTextBox _textBoxAngleHorizontal;
        private System.Windows.Forms.Label _labelAngleHorizontal;
        private NumericTextBox _textBoxAngleVertical;
        private System.Windows.Forms.ToolTip _toolTip;

        public PositionOrientationPanel()
        {
            // UpdateUnitLabels works before any source is set, while UpdateTiltWarning returns at
            // once because _soundSource is still null.
            InitializeComponent();

            UpdateUnitLabels();
            UpdateTiltWarning();

            _textBoxPositionX.ValueCommitted += OnPositionXEntered;
            _textBoxPositionY.ValueCommitted += OnPositionYEntered;
            _textBoxPositionZ.ValueCommitted += OnPositionZEntered;
            _textBoxAngleVertical.ValueCommitted += OnAngleVerticalEntered;
            _textBoxAngleHorizontal.ValueCommitted += OnAngleHorizontalEntered;
            // These are static events, so the handlers are removed in Dispose; otherwise the
            // events would keep this panel reachable.
            Units.UnitSystemChanged += OnUnitsChanged;
            OffsetTracker.OffsetChanged += OnOriginChanged;
        }


        [Obsolete("Will be refactored to MVC pattern. This will probably move to the controller ctor.")]
        public void SetHeightLimitAction(Action showHeightLimitView)
        {
            if (showHeightLimitView == null) { throw new ArgumentNullException(nameof(showHeightLimitView)); }

            _showHeightLimitView = showHeightLimitView;
        }

        public void SetSoundSource(IEditableSoundSource soundSource)
        {
            // Setting the same source again returns before any unsubscribe or refresh.
            if (_soundSource == soundSource) { return; }

            Unsubscribe();
            _soundSource = soundSource;

            // Without a source the text boxes are blanked and no subscription is made.
            if (_soundSource == null)
            {
                _textBoxPositionX.Text = string.Empty;
                _textBoxPositionY.Text = string.Empty;
                _textBoxPositionZ.Text = string.Empty;
                _textBoxAngleVertical.Text = string.Empty;
                _textBoxAngleHorizontal.Text = string.Empty;
                return;
            }

            UpdateValues();
            UpdateTiltWarning();
            Subscribe();
        }

        private void UpdateUnitLabels()
        {
            _labelPositionX.Text = string.Format(Strings.LabelPosX, Units.LengthSuffix);
            _labelPositionY.Text = string.Format(Strings.LabelPosY, Units.LengthSuffix);
            _labelPositionZ.Text = string.Format(Strings.LabelPosZ, Units.LengthSuffix);
        }

        private void Subscribe() { _soundSource.Changed3 += OnSoundSourceChanged; }

        private void Unsubscribe()
        {
            if (_soundSource != null) { _soundSource.Changed3 -= OnSoundSourceChanged; }
        }

        private void OnOriginChanged() { UpdateValues(); }

        /// <summary>
        /// A unit change alters both the suffix in the labels and the converted numbers, so both
        /// are refreshed.
        /// </summary>
        private void OnUnitsChanged(bool value)
        {
            UpdateUnitLabels();
            UpdateValues();
        }

        private void UpdateValues()
        {
            if (_soundSource == null) { return; }

            // Angles are shown in degrees with no unit conversion; only lengths pass through
            // Units.
            _textBoxAngleHorizontal.Value = _soundSource.Start.Horizontal.Degrees;
            _textBoxAngleVertical.Value = _soundSource.Start.Vertical.Degrees;

            // X and Y are shown relative to the OffsetTracker origin, and Z is not offset. The
            // entry handlers apply the reverse steps in reverse order.
            _textBoxPositionX.Value = Units.ToImperialLength(OffsetTracker.SubtractOffsetX(_soundSource.End.X));
            _textBoxPositionY.Value = Units.ToImperialLength(OffsetTracker.SubtractOffsetY(_soundSource.End.Y));
            _textBoxPositionZ.Value = Units.ToImperialLength(_soundSource.End.Z);
        }

        private void OnSoundSourceChanged(object sender, ProjectChangeNotice notice)
        {
            if (!IsRelevant(notice.ChangeType)) { return; }

            UpdateValues();
            UpdateTiltWarning();
        }

        /// <summary>
        /// HasFlag tests every bit of the option, so a change type that combines several flags
        /// still matches each of them.
        /// </summary>
        private static bool IsRelevant(Option changeType) { return RelevantOptions.Any(option => changeType.HasFlag(option)); }

        private void UpdateTiltWarning()
        {
            if (_soundSource == null) { return; }

            // The warning needs a positive length, more than one box, and the primary pinpoint being
            // the frame's pick point with the largest angle.
            var isDistance = _soundSource.Length.Degrees > 0d;
            var isMultiBox = _soundSource.Track.Items.Count > 1;

            // Sorts pick point ids by angle descending and takes the first; a frame without pick
            // points gives 0.
            var highestNumberedBoxId =
                Enumerable
                    .Range(0, _soundSource.Track.Current.Points.Count)
                    .Select(CreatePair)
                    .OrderByDescending(iVal => iVal.Angle)
                    .Select(i => i.Index)
                    .FirstOrDefault();

            // For example, start angles 10, 30 and 20 for points 0, 1 and 2 give id 1, so the
            // warning shows only if Channel is 1. Equal largest angles resolve to the lowest id
            // because OrderByDescending keeps the original order of ties.
            var activeBox = _soundSource.Track.Channel;
            var isHighestNumberedBox = activeBox == highestNumberedBoxId;

            _tiltWarning.Visible = isDistance & isMultiBox & isHighestNumberedBox;
        }

        /// <summary>
        /// Pairs a pick point id with its start angle from the track, for sorting by angle.
        /// </summary>
        private IndexAnglePair<int, double> CreatePair(int pointId)
        {
            return new IndexAnglePair<int, double>(pointId, _soundSource.Track.GetStart(pointId));
        }

        private void OnPositionXEntered(object sender, EventArgs e)
        {
            // Reverses UpdateValues: the entry is converted with Units.ToMetricLength, and then
            // the origin offset is added back.
            _soundSource.End.X = OffsetTracker.AddOffsetX(Units.ToMetricLength(_textBoxPositionX.Value));

            _soundSource.OnProjectChanged(this, Option.PositionChanged, ProjectChangedStage.FromGUI);
        }

        private void OnPositionYEntered(object sender, EventArgs e)
        {
            _soundSource.End.Y = OffsetTracker.AddOffsetY(Units.ToMetricLength(_textBoxPositionY.Value));

            _soundSource.OnProjectChanged(this, Option.PositionChanged, ProjectChangedStage.FromGUI);
        }

        private void OnPositionZEntered(object sender, EventArgs e)
        {
            _soundSource.End.Z = Units.ToMetricLength(_textBoxPositionZ.Value);

            _soundSource.OnProjectChanged(this, Option.HeightChanged, ProjectChangedStage.FromGUI);
            // Each committed height also becomes the default height kept in the settings.
            MainForm.Settings2.SoundSourceDefaultHeight = _soundSource.End.Z;
        }

        private void OnAngleHorizontalEntered(object sender, EventArgs e)
        {
            _soundSource.Start.Horizontal.Degrees = _textBoxAngleHorizontal.Value;

            _soundSource.OnProjectChanged(this, Option.AzimuthChanged, ProjectChangedStage.FromGUI);
        }

        private void OnAngleVerticalEntered(object sender, EventArgs e)
        {
            var n = _textBoxAngleVertical.Value;

            // The tilt is clamped to -90..90 degrees, so 120 is stored as 90 and -95 as -90. The
            // text box is not rewritten here.
            n = Math.Max(-90d, n);

            n = Math.Min(90d, n);

            _soundSource.Start.Vertical.Degrees = n;

            // A tilt entry moves a Single direction to Nearest before the change is announced;
            // Dual and other directions are kept.
            if (_soundSource.Track.Direction == Direction.Single)
            {
                _soundSource.Track.Direction = Direction.Nearest;
            }

            _soundSource.OnProjectChanged(this, Option.TiltChanged, ProjectChangedStage.FromGUI);
        }

        private void OnHeightLimitClick(object sender, EventArgs e) { _showHeightLimitView(); }

        /// <summary>
        /// Each setter puts the value into its text box and then runs the same handler as a user
        /// commit, so the model is written and a change is announced.
        /// </summary>
        internal double PositionX
        {
            get { return _textBoxPositionX.Value; }
            set
            {
                _textBoxPositionX.Value = value;
                OnPositionXEntered(new object(), new EventArgs());
            }
        }

        internal double PositionY
        {
            get { return _textBoxPositionY.Value; }
            set
            {
                _textBoxPositionY.Value = value;
                OnPositionYEntered(new object(), new EventArgs());
            }
        }

        internal double PositionZ
        {
            get { return _textBoxPositionZ.Value; }
            set
            {
                _textBoxPositionZ.Value = value;
                OnPositionZEntered(new object(), new EventArgs());
            }
        }

        internal double AngleHorizontal
        {
            get { return _textBoxAngleHorizontal.Value; }
            set
            {
                _textBoxAngleHorizontal.Value = value;
                OnAngleHorizontalEntered(new object(), new EventArgs());
            }
        }

        internal double AngleVertical
        {
            get { return _textBoxAngleVertical.Value; }
            set
            {
                _textBoxAngleVertical.Value = value;
                OnAngleVerticalEntered(new object(), new EventArgs());
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The static handlers are removed whether or not disposing is true.
            Units.UnitSystemChanged -= OnUnitsChanged;
            OffsetTracker.OffsetChanged -= OnOriginChanged;

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(PositionOrientationPanel));
            _groupBoxPosition = new System.Windows.Forms.GroupBox();
            _tableLayoutPanelPosition = new System.Windows.Forms.TableLayoutPanel();
            _panel1 = new System.Windows.Forms.Panel();
            _labelPositionX = new System.Windows.Forms.Label();
            _textBoxPositionZ = new NumericTextBox();
            _textBoxPositionX = new NumericTextBox();
            _labelPositionZ = new System.Windows.Forms.Label();
            _textBoxPositionY = new NumericTextBox();
            _labelPositionY = new System.Windows.Forms.Label();
            _panel2 = new System.Windows.Forms.Panel();
            _tiltWarning = new System.Windows.Forms.PictureBox();
            _buttonHeightLimit = new System.Windows.Forms.Button();
            _labelAngleVertical = new System.Windows.Forms.Label();
            _textBoxAngleHorizontal = new NumericTextBox();
            _labelAngleHorizontal = new System.Windows.Forms.Label();
            _textBoxAngleVertical = new NumericTextBox();
            _toolTip = new System.Windows.Forms.ToolTip(components);
            _groupBoxPosition.SuspendLayout();
            _tableLayoutPanelPosition.SuspendLayout();
            _panel1.SuspendLayout();
            _panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (_tiltWarning)).BeginInit();
            SuspendLayout();
            // 
            // _groupBoxPosition
            // 
            _groupBoxPosition.Controls.Add(_tableLayoutPanelPosition);
            resources.ApplyResources(_groupBoxPosition, "_groupBoxPosition");
            _groupBoxPosition.Name = "_groupBoxPosition";
            _groupBoxPosition.TabStop = false;
            // 
            // _tableLayoutPanelPosition
            // 
            resources.ApplyResources(_tableLayoutPanelPosition, "_tableLayoutPanelPosition");
            _tableLayoutPanelPosition.Controls.Add(_panel1, 0, 0);
            _tableLayoutPanelPosition.Controls.Add(_panel2, 1, 0);
            _tableLayoutPanelPosition.Name = "_tableLayoutPanelPosition";
            // 
            // _panel1
            // 
            _panel1.Controls.Add(_labelPositionX);
            _panel1.Controls.Add(_textBoxPositionZ);
            _panel1.Controls.Add(_textBoxPositionX);
            _panel1.Controls.Add(_labelPositionZ);
            _panel1.Controls.Add(_textBoxPositionY);
            _panel1.Controls.Add(_labelPositionY);
            resources.ApplyResources(_panel1, "_panel1");
            _panel1.Name = "_panel1";
            // 
            // _labelPositionX
            // 
            resources.ApplyResources(_labelPositionX, "_labelPositionX");
            _labelPositionX.Name = "_labelPositionX";
            // 
            // _textBoxPositionZ
            // 
            resources.ApplyResources(_textBoxPositionZ, "_textBoxPositionZ");
            _textBoxPositionZ.Name = "_textBoxPositionZ";
            // 
            // _textBoxPositionX
            // 
            resources.ApplyResources(_textBoxPositionX, "_textBoxPositionX");
            _textBoxPositionX.Name = "_textBoxPositionX";
            // 
            // _labelPositionZ
            // 
            resources.ApplyResources(_labelPositionZ, "_labelPositionZ");
            _labelPositionZ.Name = "_labelPositionZ";
            // 
            // _textBoxPositionY
            // 
            resources.ApplyResources(_textBoxPositionY, "_textBoxPositionY");
            _textBoxPositionY.Name = "_textBoxPositionY";
            // 
            // _labelPositionY
            // 
            resources.ApplyResources(_labelPositionY, "_labelPositionY");
            _labelPositionY.Name = "_labelPositionY";
            // 
            // _panel2
            // 
            _panel2.Controls.Add(_tiltWarning);
            _panel2.Controls.Add(_buttonHeightLimit);
            _panel2.Controls.Add(_labelAngleVertical);
            _panel2.Controls.Add(_textBoxAngleHorizontal);
            _panel2.Controls.Add(_labelAngleHorizontal);
            _panel2.Controls.Add(_textBoxAngleVertical);
            resources.ApplyResources(_panel2, "_panel2");
            _panel2.Name = "_panel2";
            // 
            // _tiltWarning
            // 
            resources.ApplyResources(_tiltWarning, "_tiltWarning");
            _tiltWarning.Name = "_tiltWarning";
            _tiltWarning.TabStop = false;
            _toolTip.SetToolTip(_tiltWarning, resources.GetString("_tiltWarning.ToolTip"));
            // 
            // _buttonHeightLimit
            // 
            resources.ApplyResources(_buttonHeightLimit, "_buttonHeightLimit");
            _buttonHeightLimit.Name = "_buttonHeightLimit";
            _buttonHeightLimit.UseVisualStyleBackColor = true;
            _buttonHeightLimit.Click += OnHeightLimitClick;
            // 
            // _labelAngleVertical
            // 
            resources.ApplyResources(_labelAngleVertical, "_labelAngleVertical");
            _labelAngleVertical.Name = "_labelAngleVertical";
            // 
            // _textBoxAngleHorizontal
            // 
            resources.ApplyResources(_textBoxAngleHorizontal, "_textBoxAngleHorizontal");
            _textBoxAngleHorizontal.Name = "_textBoxAngleHorizontal";
            // 
            // _labelAngleHorizontal
            // 
            resources.ApplyResources(_labelAngleHorizontal, "_labelAngleHorizontal");
            _labelAngleHorizontal.Name = "_labelAngleHorizontal";
            // 
            // _textBoxAngleVertical
            // 
            resources.ApplyResources(_textBoxAngleVertical, "_textBoxAngleVertical");
            _textBoxAngleVertical.Name = "_textBoxAngleVertical";
            // 
            // PositionOrientationPanel
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(_groupBoxPosition);
            Name = "PositionOrientationPanel";
            _groupBoxPosition.ResumeLayout(false);
            _tableLayoutPanelPosition.ResumeLayout(false);
            _panel1.ResumeLayout(false);
            _panel1.PerformLayout();
            _panel2.ResumeLayout(false);
            _panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize) (_tiltWarning)).EndInit();
            ResumeLayout(false);
        }
    }
}
