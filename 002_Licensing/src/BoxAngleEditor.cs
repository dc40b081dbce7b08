/*
 * Shows and edits the angle of one box of a sound source. With one possible angle it shows a
 * read-only label; otherwise it shows a drop-down list, and the choice is written back to the
 * track segment and announced through the sound source. Setup fills the controls from the track
 * and runs again on configuration changes that this control did not cause. For boxes other than 0,
 * while coverage areas are visible, it finds the coverage area its frame aims at, passes that
 * area's tag to the shared selection on hover, and bolds its combo box when that area is the
 * selected one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus.Model;

namespace Licensing
{
    internal class BoxAngleEditor : UserControl
    {
        /// <summary>
        /// Index of the box within the track; it picks the segment, the point list and the frame,
        /// and when it is 0 it turns off coverage-area tracking.
        /// </summary>
        private readonly int _boxId;
        private readonly IEditableSoundSource _legacySoundSource;
        private readonly IValueHolder3 _coverageAreaSelection;
        private readonly IObservableSeries<IPanelModel> _soundSources;
        private readonly IObservableSeries<IVoiceHandle> _coverageAreas;
        private readonly IToggleSource _settings;
        /// <summary>
        /// Choices for this box from Track.GetPoints; when it holds one entry the combo box is
        /// never filled, so reads go to this array instead.
        /// </summary>
        private Persistence2.LabeledValue[] _angles;
        private Persistence2.LabeledValue _angle;
        /// <summary>
        /// Null while coverage areas are hidden or when no area matches the box's frame; the
        /// emphasis and hover handlers then do nothing.
        /// </summary>
        private IVoiceHandle _coverageArea;
        /// <summary>
        /// Font this control created for the combo box, kept so it can be disposed when replaced or
        /// when the control is disposed.
        /// </summary>
        private Font _ownFont;

        private IContainer components;
        private Label _angleLabel;
        private ComboBox _anglesBox;

        public BoxAngleEditor(int boxId, IEditableSoundSource legacySoundSource, IValueHolder3 coverageAreaSelection,
            IObservableSeries<IPanelModel> soundSources, IObservableSeries<IVoiceHandle> coverageAreas, IToggleSource settings)
        {
            // force parameter validity
            if (boxId < 0)
            {
                // Only negative ids are rejected here; the upper bound is not checked.
                throw new ArgumentException(string.Format("{0} is an invalid box id.", boxId), "boxId");
            }
            if (legacySoundSource == null)
            {
                throw new ArgumentNullException("legacySoundSource");
            }
            if (coverageAreaSelection == null)
            {
                throw new ArgumentNullException("coverageAreaSelection");
            }
            if (soundSources == null)
            {
                throw new ArgumentNullException("soundSources");
            }
            if (coverageAreas == null)
            {
                throw new ArgumentNullException("coverageAreas");
            }
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            _boxId = boxId;
            _legacySoundSource = legacySoundSource;
            _coverageAreaSelection = coverageAreaSelection;
            _soundSources = soundSources;
            _coverageAreas = coverageAreas;
            _settings = settings;

            // The child controls must exist before Setup writes to them.
            InitializeComponent();

            Setup();

            // Every box, including box 0, follows configuration changes; Dispose removes this
            // handler.
            _legacySoundSource.Changed3 += OnSoundSourceChanged;

            // Box 0 stops here, so it never tracks coverage areas, never turns bold and never sets
            // the selection on hover.
            if (_boxId == 0)
                return;

            _settings.CoverageAreasVisibleChanged += UpdateCoverageAreaTracking;
            // Called once directly so the current visibility setting takes effect without waiting
            // for a change event.
            UpdateCoverageAreaTracking();

            // Emphasized on Mouse Enter
            _anglesBox.MouseEnter += OnAnglesBoxMouseEnter;
            _anglesBox.MouseLeave += OnAnglesBoxMouseLeave;
        }

        internal ComboBox AnglesBox
        {
            get { return _anglesBox; }
        }

        internal string GetSelectedAngleLabel()
        {
            // With one angle the combo box was never filled and SelectedItem would be null, so the
            // label comes from the array.
            return _angles.Count() == 1 ? _angles[0].Label : ((Persistence2.LabeledValue) _anglesBox.SelectedItem).Label;
        }

        /// <summary>
        /// The argument is ignored and the decision reads the holder's current Value: a bold box is
        /// set back to regular if its area is no longer selected, and a regular one is bolded if it
        /// now is.
        /// </summary>
        private void OnSelectionChanged(object nextInLine)
        {
            if (IsEmphasized())
                ResetEmphasisIfNotSelected();
            else
                EmphasizeIfSelected();
        }

        /// <summary>
        /// Runs on each visibility change. When visible it listens to selection changes and
        /// resolves the coverage area; when hidden it stops listening and drops the area, which
        /// turns the hover and emphasis handlers into no-ops.
        /// </summary>
        private void UpdateCoverageAreaTracking()
        {
            if (_settings.AreCoverageAreasVisible)
            {
                _coverageAreaSelection.ValueChanged += OnSelectionChanged;
                RefreshCoverageArea();
            }
            else
            {
                _coverageAreaSelection.ValueChanged -= OnSelectionChanged;
                _coverageArea = null;
            }
        }

        /// <summary>
        /// Looks up the coverage area this box of the sound source is aimed at
        /// </summary>
        private void RefreshCoverageArea()
        {
            // Single throws unless exactly one sound source carries the edited source's Tag.
            var soundsource = _soundSources.Items.Single(u => u.Tag == _legacySoundSource.Tag);
            // Frames are indexed by box id, so frame n is the target of box n.
            var beamsteeringTarget = soundsource.Frames.ToArray()[_boxId];

            // SingleOrDefault yields null when no coverage area is tagged with that frame and
            // throws if more than one is; the cast makes this an object comparison.
            _coverageArea = _coverageAreas.Items.SingleOrDefault(a => a.Tag == (object) beamsteeringTarget);
        }

        /// <summary>
        /// Emphasizes the box if its coverage area is the current selection
        /// </summary>
        private void EmphasizeIfSelected()
        {
            object target;
            if (!TryGetCoverageAreaTag(out target))
                return;
            if (target != _coverageAreaSelection.Value)
                return;
            Emphasize();
        }

        /// <summary>
        /// emphasizes the angle box by bold font
        /// </summary>
        private void Emphasize()
        {
            // Each call makes a new Font; the one this control created before is disposed.
            ApplyFontStyle(FontStyle.Bold);
        }

        private void ApplyFontStyle(FontStyle style)
        {
            var previous = _ownFont;
            _ownFont = new Font(_anglesBox.Font, style);
            _anglesBox.Font = _ownFont;
            // The old font is disposed only after the combo box holds the new one; the first call
            // finds null because the starting font was never stored here.
            if (previous != null)
                previous.Dispose();
        }

        private void ResetEmphasisIfNotSelected()
        {
            object target;
            // Without a coverage area the box is set back to regular.
            if (!TryGetCoverageAreaTag(out target))
                ResetEmphasis();
            if (target != _coverageAreaSelection.Value)
                ResetEmphasis();
        }

        private bool TryGetCoverageAreaTag(out object selection)
        {
            selection = null;
            if (_coverageArea == null)
                return false;
            selection = _coverageArea.Tag;
            return true;
        }

        /// <summary>
        /// Sets the angle box back to regular font
        /// </summary>
        private void ResetEmphasis()
        {
            ApplyFontStyle(FontStyle.Regular);
        }

        /// <summary>
        /// The emphasis state is read from the font itself, so no separate flag has to be kept in
        /// step.
        /// </summary>
        private bool IsEmphasized()
        {
            return _anglesBox.Font.Bold;
        }

        /// <summary>
        /// Initializes box angles and selection
        /// </summary>
        private void Setup()
        {
            // The points are reread on each call, so a configuration change can alter both the
            // choices and whether the label or the combo box is shown.
            _angles = _legacySoundSource.Track.GetPoints(_boxId);
            var SetupOneAngle = _angles.Length == 1;

            if (SetupOneAngle)
            {
                _angle = _angles[0];
                _angleLabel.Text = _angle.Label;
            }
            else
            {
                // Detached while refilling so that setting SelectedIndex below does not run the
                // handler and write the same angle back as a user change.
                _anglesBox.SelectedIndexChanged -= OnAnglesBoxSelectedIndexChanged;

                _anglesBox.BeginUpdate();
                _anglesBox.Items.Clear();
                _anglesBox.Items.AddRange(_angles);
                // The segment's Index is used as the position in the list; it must lie within the
                // list or the assignment throws.
                _anglesBox.SelectedIndex = _legacySoundSource.Track.Segments[_boxId].Index;
                _anglesBox.EndUpdate();

                _anglesBox.SelectedIndexChanged += OnAnglesBoxSelectedIndexChanged;
            }

            // Exactly one of the two controls is visible.
            _angleLabel.Visible = SetupOneAngle;
            _anglesBox.Visible = !SetupOneAngle;
        }

        private void OnSoundSourceChanged(object sender, ProjectChangeNotice engineState)
        {
            // don't update if we caused the bs change
            if (engineState.ChangedBy == (object) this)
                return;

            // only update this box if beamsteering or angles have changed
            if (!engineState.ChangeType.HasFlag(Option.ConfigurationChanged))
                return;

            // if we have just sent a packet which removes a box, do nothing
            if (_boxId > _legacySoundSource.Track.Index - 1)
                return;

            Setup();
        }

        private void OnAnglesBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            var angle = GetSelectedAngle((ComboBox) sender);
            // A difference below double.Epsilon means the values are equal, so picking the current
            // angle again causes no model change.
            if (Math.Abs(angle - _legacySoundSource.Track.Segments[_boxId].Position.Value) < double.Epsilon)
                return;
            _legacySoundSource.Track.Segments[_boxId].Shift(angle);

            // Passing this control as the origin lets its own OnSoundSourceChanged skip the echo,
            // while other listeners still receive the ConfigurationChanged notice.
            _legacySoundSource.OnProjectChanged(this, Option.ConfigurationChanged, ProjectChangedStage.FromGUI);
        }

        private static double GetSelectedAngle(ComboBox ivert)
        {
            // Valid only when the list holds LabeledValue items and one of them is selected.
            return ((Persistence2.LabeledValue) ivert.SelectedItem).Value;
        }

        private void OnAnglesBoxMouseEnter(object sender, EventArgs e)
        {
            if (_coverageArea == null)
                return;
            // Hovering makes this box's coverage area the shared selection; leaving calls Accept
            // with the same tag.
            _coverageAreaSelection.Assign(_coverageArea.Tag);
        }

        private void OnAnglesBoxMouseLeave(object sender, EventArgs e)
        {
            if (_coverageArea == null)
                return;
            _coverageAreaSelection.Accept(_coverageArea.Tag);
        }

        protected override void Dispose(bool disposing)
        {
            // These three handlers are removed whether or not disposing is true, so the models
            // stop calling into this control.
            _legacySoundSource.Changed3 -= OnSoundSourceChanged;
            _coverageAreaSelection.ValueChanged -= OnSelectionChanged;
            _settings.CoverageAreasVisibleChanged -= UpdateCoverageAreaTracking;

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Only the font this control created is disposed, and it may still be the combo box's
            // current font.
            if (disposing && _ownFont != null)
            {
                _ownFont.Dispose();
                _ownFont = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Resources supply positions and texts. DisplayMember makes the combo box show each
        /// LabeledValue's Label, and DropDownList allows only listed angles to be picked.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(BoxAngleEditor));
            _angleLabel = new Label();
            _anglesBox = new ComboBox();
            SuspendLayout();
            // 
            // _angleLabel
            // 
            resources.ApplyResources(_angleLabel, "_angleLabel");
            _angleLabel.BorderStyle = BorderStyle.FixedSingle;
            _angleLabel.Name = "_angleLabel";
            // 
            // _anglesBox
            // 
            _anglesBox.DisplayMember = "Label";
            resources.ApplyResources(_anglesBox, "_anglesBox");
            _anglesBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _anglesBox.FormattingEnabled = true;
            _anglesBox.Name = "_anglesBox";
            // 
            // BoxAngleEditor
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_angleLabel);
            Controls.Add(_anglesBox);
            MinimumSize = new Size(60, 21);
            Name = "BoxAngle";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
