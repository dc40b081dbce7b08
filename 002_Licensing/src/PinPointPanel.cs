/*
 * Edits the pinpoint direction of a sound source's track through a check box and two drop-downs of
 * box names. SetSoundSource and every Changed3 notice refill the lists from the track, copy its
 * Direction, Channel and Level into the controls, and set which controls show. The control
 * handlers are detached during that refresh, so only user edits reach OnControlChanged.
 * OnControlChanged turns the control state back into a direction plus two box indexes and sends
 * them through ChangeRange. Subscriptions are swapped when a new source is set, and the source
 * subscription is dropped on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus;
using BRASATRA.Focus.Model;

namespace Licensing
{
    internal class PinPointPanel : UserControl
    {
        private IEditableSoundSource _soundSource;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label _labelDelta;
        private System.Windows.Forms.TextBox _textBoxRemainingAngle;
        private System.Windows.Forms.ComboBox _comboBoxSecondaryPinpoint;
        private System.Windows.Forms.ComboBox _comboBoxPrimaryPinpoint;
        private System.Windows.Forms.CheckBox _checkBoxPinpoint;

        public PinPointPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Detaches from any previous source first, so a replaced source stops driving this panel.
        /// Passing null leaves the panel detached with its controls as they were.
        /// </summary>
        public void SetSoundSource(IEditableSoundSource soundSource)
        {
            if (_soundSource != null)
            {
                Unsubscribe();
                DetachControlHandlers();
            }

            _soundSource = soundSource;

            if (_soundSource == null) { return; }

            // The lists are filled before AttachControlHandlers, so selections made while filling
            // are not written back through OnControlChanged.
            UpdateBoxNames();

            UpdateCheckBox();
            UpdateVisibility();
            Subscribe();
            AttachControlHandlers();
        }

        private void UpdateBoxNames()
        {
            // Unnamed boxes are listed by 1-based position: an unnamed box at index 2 shows as
            // "3".
            var boxNames =
                _soundSource.Track.Items
                    .Select((box,boxId) => 
                        string.IsNullOrEmpty(box.Name) ? Convert.ToString(boxId+1) : box.Name)
                    .ToArray();
            FillPrimaryPinpoints(boxNames);
            FillSecondaryPinpoints(boxNames);
        }

        private void FillPrimaryPinpoints(IEnumerable<string> boxNames)
        {
            var n = boxNames.Cast<object>().ToArray();

            _comboBoxPrimaryPinpoint.BeginUpdate();
            _comboBoxPrimaryPinpoint.Items.Clear();
            _comboBoxPrimaryPinpoint.Items.AddRange(n);
            // With Direction.None the list is left with no selection after Items.Clear.
            if (_soundSource.Track.Direction != Direction.None)
            {
                _comboBoxPrimaryPinpoint.SelectedIndex = _soundSource.Track.Channel;
            }

            _comboBoxPrimaryPinpoint.EndUpdate();
        }

        private void FillSecondaryPinpoints(IEnumerable<string> boxNames)
        {
            _comboBoxSecondaryPinpoint.BeginUpdate();
            _comboBoxSecondaryPinpoint.Items.Clear();
            // Index 0 holds Strings.NotAvailable, so each box sits one place later than in the
            // primary list.
            _comboBoxSecondaryPinpoint.Items.AddRange(new[] {Strings.NotAvailable}.Concat(boxNames).Cast<object>().ToArray());
            if (_soundSource.Track.Direction != Direction.None)
            {
                // Level -1 selects the NotAvailable entry at index 0, and level 0 selects the
                // first box.
                _comboBoxSecondaryPinpoint.SelectedIndex = _soundSource.Track.Level + 1;
            }

            _comboBoxSecondaryPinpoint.EndUpdate();
        }


        private void Subscribe() { _soundSource.Changed3 += OnSoundSourceChanged; }

        private void Unsubscribe() { _soundSource.Changed3 -= OnSoundSourceChanged; }

        /// <summary>
        /// Every notice refreshes the whole panel, whatever its change type or sender.
        /// </summary>
        private void OnSoundSourceChanged(object sender, ProjectChangeNotice notice)
        {
            DetachControlHandlers();

            UpdateBoxNames();
            UpdateSelection();
            UpdateCheckBox();
            UpdateVisibility();
            AttachControlHandlers();
        }

        private void UpdateSelection()
        {
            if (_soundSource.Track.Direction != Direction.None)
            {
                _comboBoxPrimaryPinpoint.SelectedIndex = _soundSource.Track.Channel;
                _comboBoxSecondaryPinpoint.SelectedIndex = _soundSource.Track.Level + 1;
            }
        }

        private void UpdateCheckBox()
        {
            // Only Single and Dual check the box; Nearest and None leave it clear.
            _checkBoxPinpoint.Checked = (_soundSource.Track.Direction == Direction.Single) | (_soundSource.Track.Direction == Direction.Dual);
        }

        private void AttachControlHandlers()
        {
            _checkBoxPinpoint.CheckedChanged += OnControlChanged;
            _comboBoxPrimaryPinpoint.SelectedIndexChanged += OnControlChanged;
            _comboBoxSecondaryPinpoint.SelectedIndexChanged += OnControlChanged;
        }

        private void DetachControlHandlers()
        {
            _checkBoxPinpoint.CheckedChanged -= OnControlChanged;
            _comboBoxPrimaryPinpoint.SelectedIndexChanged -= OnControlChanged;
            _comboBoxSecondaryPinpoint.SelectedIndexChanged -= OnControlChanged;
        }

        /// <summary>
        /// Single and Dual show both lists. Nearest locks the primary list, hides the secondary
        /// list and shows the length in degrees with two decimals, so 12.345 appears as 12.35. Any
        /// other direction hides the whole panel.
        /// </summary>
        private void UpdateVisibility()
        {
            if ((_soundSource.Track.Direction == Direction.Single) || (_soundSource.Track.Direction == Direction.Dual))
            {
                Visible = true;
                _comboBoxPrimaryPinpoint.Enabled = true;
                _comboBoxSecondaryPinpoint.Visible = true;
                _labelDelta.Visible = false;
                _textBoxRemainingAngle.Visible = false;
            }
            else if (_soundSource.Track.Direction == Direction.Nearest)
            {
                Visible = true;
                _comboBoxPrimaryPinpoint.Enabled = false;
                _comboBoxSecondaryPinpoint.Visible = false;
                _textBoxRemainingAngle.Visible = true;
                _labelDelta.Visible = true;
                _textBoxRemainingAngle.Text = $"{_soundSource.Length.Degrees:F2}";
            }
            else
            {
                Visible = false;
            }
        }

        private void OnControlChanged(object sender, EventArgs e)
        {
            Direction type;

            // Unchecked gives Nearest. Checked gives Dual when a box other than NotAvailable is
            // picked as secondary, and Single otherwise.
            type = _checkBoxPinpoint.Checked
                ? _comboBoxSecondaryPinpoint.SelectedIndex > 0 ? Direction.Dual : Direction.Single
                : Direction.Nearest;

            // The secondary index is shifted back by one, so NotAvailable is sent as -1 and the
            // first box as 0. An empty primary list sends -1.
            _soundSource.ChangeRange(type, _comboBoxPrimaryPinpoint.SelectedIndex, _comboBoxSecondaryPinpoint.SelectedIndex - 1);

            UpdateVisibility();
        }

        protected override void Dispose(bool disposing)
        {
            // Only the source subscription is removed. The reference is cleared so that a later
            // SetSoundSource does not unsubscribe again.
            if (disposing && (_soundSource != null))
            {
                Unsubscribe();
                _soundSource = null;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(PinPointPanel));
            _labelDelta = new Label();
            _textBoxRemainingAngle = new TextBox();
            _comboBoxSecondaryPinpoint = new ComboBox();
            _comboBoxPrimaryPinpoint = new ComboBox();
            _checkBoxPinpoint = new CheckBox();
            SuspendLayout();
            // 
            // _labelDelta
            // 
            resources.ApplyResources(_labelDelta, "_labelDelta");
            _labelDelta.Name = "_labelDelta";
            // 
            // _textBoxRemainingAngle
            // 
            resources.ApplyResources(_textBoxRemainingAngle, "_textBoxRemainingAngle");
            _textBoxRemainingAngle.Name = "_textBoxRemainingAngle";
            _textBoxRemainingAngle.ReadOnly = true;
            // 
            // _comboBoxSecondaryPinpoint
            // 
            resources.ApplyResources(_comboBoxSecondaryPinpoint, "_comboBoxSecondaryPinpoint");
            _comboBoxSecondaryPinpoint.DropDownStyle = ComboBoxStyle.DropDownList;
            _comboBoxSecondaryPinpoint.FormattingEnabled = true;
            _comboBoxSecondaryPinpoint.Name = "_comboBoxSecondaryPinpoint";
            // 
            // _comboBoxPrimaryPinpoint
            // 
            resources.ApplyResources(_comboBoxPrimaryPinpoint, "_comboBoxPrimaryPinpoint");
            _comboBoxPrimaryPinpoint.DropDownStyle = ComboBoxStyle.DropDownList;
            _comboBoxPrimaryPinpoint.FormattingEnabled = true;
            _comboBoxPrimaryPinpoint.Name = "_comboBoxPrimaryPinpoint";
            // 
            // _checkBoxPinpoint
            // 
            resources.ApplyResources(_checkBoxPinpoint, "_checkBoxPinpoint");
            _checkBoxPinpoint.Name = "_checkBoxPinpoint";
            _checkBoxPinpoint.UseVisualStyleBackColor = true;
            // 
            // PinPointPanel
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_labelDelta);
            Controls.Add(_textBoxRemainingAngle);
            Controls.Add(_comboBoxSecondaryPinpoint);
            Controls.Add(_comboBoxPrimaryPinpoint);
            Controls.Add(_checkBoxPinpoint);
            Name = "PinPointPanel";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
