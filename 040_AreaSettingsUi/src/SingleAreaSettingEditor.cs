/*
 * Edits one area's kind, relative level and level decay with a drop-down and two numeric spinners,
 * and raises SettingChanged with the property name whenever a value really changes. Changes flow
 * two ways: setting a property stores it and asks UiDispatcher.RunOnUi to copy it into its widget,
 * while the widgets' change handlers copy user input back into the fields. Both paths compare
 * against the stored value first, so a widget update that reproduces the stored value raises no
 * second event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using S4.Core;
using S4.GUI.WinForms.ExtendedControls;
using Signals;
using S4.SignalNetwork.Objects.Interfaces;

namespace AreaSettingsUi
{
    // Makes an area setting editable.
    public class SingleAreaSettingEditor : UserControl, IAreaSetting
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Maps each drop-down caption to its area kind; OnAreaTypeChanged uses it to turn the
        /// selected caption back into a kind.
        /// </summary>
        private Dictionary<string, AreaKind> _targetTypeOption;
        /// <summary>
        /// Caption for each kind, used by ShowAreaType; a kind with no entry makes that lookup
        /// throw KeyNotFoundException.
        /// </summary>
        private Dictionary<AreaKind, string> _targetTypeCaption;
        private AreaKind _areaType;
        /// <summary>
        /// Starts at 0 dB so the constructor's ShowRelativeLevel has a value to display.
        /// </summary>
        private DecibelLevel _relativeLevel = new DecibelLevel(0d);
        private DecibelLevel _splDecay = new DecibelLevel(0d);
        private string _areaName;
        private Label _labelArea;
        private NumericUpDown _spinnerSplDecay;
        private Label _labelDbDecay;
        private ComboBox _comboBoxAreaType;
        private Label _labelDbRelativeLevel;
        private NumericUpDown _spinnerRelativeLevel;

        public event PropertyChangedEventHandler SettingChanged;

        //
        // Constructors
        //

        public SingleAreaSettingEditor()
        {
            InitializeComponent();
            // Must run before ShowAreaType, which reads the caption lookup built here.
            InitializeAreaTypes();
            ShowAreaType();
            ShowRelativeLevel();
            ShowSplDecay();
            ShowAreaName();
        }

        // Area type.
        public AreaKind AreaType
        {
            get { return _areaType; }
            set
            {
                if (_areaType != value) {
                    // Stored before the display update, so the combo box's change handler then
                    // compares against the new kind and raises nothing more.
                    _areaType = value;
                    UiDispatcher.RunOnUi(ShowAreaType);
                    RaiseSettingChanged("AreaType");
                }
            }
        }

        // SPL to be achieved relatively to overall SPL.
        public DecibelLevel RelativeLevel {
            get { return _relativeLevel; }
            set {
                // Only the Level values are compared; two DecibelLevels with equal Level count as
                // unchanged.
                if (_relativeLevel.Level != value.Level) {
                    _relativeLevel = value;
                    UiDispatcher.RunOnUi(ShowRelativeLevel);
                    RaiseSettingChanged("RelativeLevel");
                }
            }
        }

        // SPL decrease per back metre.
        public DecibelLevel SplDecay {
            get { return _splDecay; }
            set {
                // Like RelativeLevel, only Level is compared.
                if (_splDecay.Level != value.Level) {
                    _splDecay = value;
                    UiDispatcher.RunOnUi(ShowSplDecay);
                    RaiseSettingChanged("SplDecay");
                }
            }
        }

        //
        // Methods
        //

        // Sets the area name shown by this editor.
        public void SetAreaName(string areaName)
        {
            // Stored without a change check and raises no SettingChanged; the name is only
            // displayed.
            _areaName = areaName;
            UiDispatcher.RunOnUi(ShowAreaName);
        }

        private void RaiseSettingChanged(string propertyName)
        {
            // Copying the delegate to a local means an unsubscribe between the check and the call
            // cannot leave a null to invoke.
            PropertyChangedEventHandler handler = SettingChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        // Creates the area type lookups and fills the area type options.
        private void InitializeAreaTypes()
        {
            CreateAreaTypeLookups();
            foreach (string caption in _targetTypeOption.Keys)
                _comboBoxAreaType.Items.Add(caption);
        }

        private void CreateAreaTypeLookups()
        {
            _targetTypeOption = new Dictionary<string, AreaKind>();
            _targetTypeOption["SPL"] = AreaKind.Audience;
            _targetTypeOption["Don't Care"] = AreaKind.Excluded;
            _targetTypeOption["Silent"] = AreaKind.NonAudience;

            _targetTypeCaption = new Dictionary<AreaKind, string>();
            // Builds the kind-to-caption map by inverting each entry, so the two lookups stay
            // consistent; for example, Excluded maps back to "Don't Care".
            foreach (KeyValuePair<string, AreaKind> entry in _targetTypeOption)
                _targetTypeCaption[entry.Value] = entry.Key;
        }

        // Transfers target type to user interface.
        private void ShowAreaType()
        {
            // Changing SelectedItem fires SelectedIndexChanged and so OnAreaTypeChanged, which
            // finds _areaType already equal and raises nothing.
            _comboBoxAreaType.SelectedItem = _targetTypeCaption[_areaType];
        }

        // Transfers relative sound pressure level to user interface.
        private void ShowRelativeLevel()
        {
            // The double is converted to decimal; a level outside the spinner's Minimum and
            // Maximum makes this assignment throw ArgumentOutOfRangeException.
            _spinnerRelativeLevel.Value = (decimal)_relativeLevel.Level;
        }

        // Transfers sound pressure level decay per back metre to user
        // interface.
        private void ShowSplDecay()
        {
            _spinnerSplDecay.Value = (decimal)_splDecay.Level;
        }

        // Transfers area name to user interface.
        private void ShowAreaName()
        {
            _labelArea.Text = _areaName;
        }

        private void OnSplDecayChanged(object sender,
            EventArgs e)
        {
            // The spinner's decimal is converted to double before comparing with the stored level;
            // a value equal to the stored one raises nothing.
            double value = (double)(decimal)_spinnerSplDecay.Value;
            if (value != _splDecay.Level) {
                _splDecay = new DecibelLevel(value);
                RaiseSettingChanged("SplDecay");
            }
        }

        private void OnRelativeLevelChanged(object sender,
            EventArgs e)
        {
            // Same rule as the decay handler: only a value that differs from the stored level
            // replaces it and raises the event.
            double value = (double)(decimal)_spinnerRelativeLevel.Value;
            if (value != _relativeLevel.Level) {
                _relativeLevel = new DecibelLevel(value);
                RaiseSettingChanged("RelativeLevel");
            }
        }

        private void OnAreaTypeChanged(object sender,
            EventArgs e)
        {
            // The DropDownList style allows no free text, so SelectedItem is one of the captions
            // added in InitializeAreaTypes; a cleared selection would make this lookup throw.
            AreaKind areaType = _targetTypeOption[(string)_comboBoxAreaType.SelectedItem];
            if (areaType != _areaType) {
                _areaType = areaType;
                RaiseSettingChanged("AreaType");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

    #region Windows Form Designer generated code

        /// <summary>
        /// Wires each spinner's ValueChanged and the combo box's SelectedIndexChanged to the
        /// handlers above. BeginInit and EndInit let the spinners' properties be set before their
        /// range is checked.
        /// </summary>
        private void InitializeComponent()
        {
            this._labelArea = new System.Windows.Forms.Label();
            this._spinnerSplDecay = new System.Windows.Forms.NumericUpDown();
            this._labelDbDecay = new System.Windows.Forms.Label();
            this._comboBoxAreaType = new System.Windows.Forms.ComboBox();
            this._labelDbRelativeLevel = new System.Windows.Forms.Label();
            this._spinnerRelativeLevel = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this._spinnerSplDecay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._spinnerRelativeLevel)).BeginInit();
            this.SuspendLayout();
            // 
            // _labelArea
            // 
            this._labelArea.AutoSize = true;
            this._labelArea.Location = new System.Drawing.Point(-3, 3);
            this._labelArea.Name = "_labelArea";
            this._labelArea.Size = new System.Drawing.Size(29, 13);
            this._labelArea.TabIndex = 0;
            this._labelArea.Text = "Area";
            // 
            // _spinnerSplDecay
            // 
            this._spinnerSplDecay.Location = new System.Drawing.Point(475, 1);
            this._spinnerSplDecay.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this._spinnerSplDecay.Name = "_spinnerSplDecay";
            this._spinnerSplDecay.Size = new System.Drawing.Size(47, 20);
            this._spinnerSplDecay.TabIndex = 3;
            this._spinnerSplDecay.ValueChanged += new System.EventHandler(this.OnSplDecayChanged);
            // 
            // _labelDbDecay
            // 
            this._labelDbDecay.AutoSize = true;
            this._labelDbDecay.Location = new System.Drawing.Point(528, 3);
            this._labelDbDecay.Name = "_labelDbDecay";
            this._labelDbDecay.Size = new System.Drawing.Size(20, 13);
            this._labelDbDecay.TabIndex = 4;
            this._labelDbDecay.Text = "dB";
            // 
            // _comboBoxAreaType
            // 
            this._comboBoxAreaType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBoxAreaType.FormattingEnabled = true;
            this._comboBoxAreaType.Location = new System.Drawing.Point(233, 0);
            this._comboBoxAreaType.Name = "_comboBoxAreaType";
            this._comboBoxAreaType.Size = new System.Drawing.Size(79, 21);
            this._comboBoxAreaType.TabIndex = 5;
            this._comboBoxAreaType.SelectedIndexChanged += new System.EventHandler(this.OnAreaTypeChanged);
            // 
            // _labelDbRelativeLevel
            // 
            this._labelDbRelativeLevel.AutoSize = true;
            this._labelDbRelativeLevel.Location = new System.Drawing.Point(403, 3);
            this._labelDbRelativeLevel.Name = "_labelDbRelativeLevel";
            this._labelDbRelativeLevel.Size = new System.Drawing.Size(20, 13);
            this._labelDbRelativeLevel.TabIndex = 7;
            this._labelDbRelativeLevel.Text = "dB";
            // 
            // _spinnerRelativeLevel
            // 
            this._spinnerRelativeLevel.Location = new System.Drawing.Point(350, 1);
            this._spinnerRelativeLevel.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this._spinnerRelativeLevel.Name = "_spinnerRelativeLevel";
            this._spinnerRelativeLevel.Size = new System.Drawing.Size(47, 20);
            this._spinnerRelativeLevel.TabIndex = 6;
            this._spinnerRelativeLevel.ValueChanged += new System.EventHandler(this.OnRelativeLevelChanged);
            // 
            // SingleAreaSettingEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._labelDbRelativeLevel);
            this.Controls.Add(this._spinnerRelativeLevel);
            this.Controls.Add(this._comboBoxAreaType);
            this.Controls.Add(this._labelDbDecay);
            this.Controls.Add(this._spinnerSplDecay);
            this.Controls.Add(this._labelArea);
            this.Name = "SingleAreaSettingEditor";
            this.Size = new System.Drawing.Size(557, 22);
            ((System.ComponentModel.ISupportInitialize)(this._spinnerSplDecay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._spinnerRelativeLevel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
