/*
 * Lets the user pick the type of one box from the candidates that Track.GetSegments returns for
 * it. With one candidate the type shows in a label, and with several it shows in a drop-down list;
 * UpdateTypes builds whichever applies and keeps the selection in _selectedType. A user pick is
 * passed to the track and announced as a configuration change. OnSoundSourceChanged skips this
 * view's own notices, non-configuration changes and boxes past the track's index before
 * rebuilding. GetTypeName and SetTypeName read and set the type by its text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus.Model;

namespace Licensing
{
    internal class BoxTypeView : UserControl
    {
        private readonly int _boxId;
        private readonly IEditableSoundSource _soundSource;

        /// <summary>
        /// The current type: the only candidate in the single case, otherwise the box's Output from
        /// the track.
        /// </summary>
        private IPatchItem _selectedType;
        private IPatchItem[] _types;
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.ComboBox _typesBox;
        private System.Windows.Forms.Label _typeLabel;

        public BoxTypeView(int boxId, IEditableSoundSource legacySoundSource)
        {
            if (boxId < 0)
            {
                throw new ArgumentException(
                    $"{boxId} is an invalid box id.", nameof(boxId));
            }

            if (legacySoundSource == null)
            {
                throw new ArgumentNullException(nameof(legacySoundSource));
            }

            _boxId = boxId;
            _soundSource = legacySoundSource;

            InitializeComponent();
            UpdateTypes();

            legacySoundSource.Changed3 += OnSoundSourceChanged;
        }

        /// <summary>
        /// A single type is named by ToString and several by the selected item's Label, so with
        /// several types an item must be selected and must be a BoxShape.
        /// </summary>
        internal string GetTypeName()
        {
            if (_types.Length == 1) { return _selectedType.ToString(); }

            return ((BoxShape) _typesBox.SelectedItem).Label;
        }

        internal void SetTypeName(string typeName)
        {
            // With one type the combo box is never filled, so the stored selection is matched.
            if (_types.Length == 1 && _selectedType.ToString() == typeName) { return; }

            // Items are matched by ToString with case-sensitive equality, and the first match
            // wins. Setting a different index raises SelectedIndexChanged, so the pick reaches the
            // track through OnTypeSelected.
            var name = _typesBox.Items.Cast<object>().Select(item => item.ToString()).ToList();
            var i = name.IndexOf(typeName);

            if (i == -1)
            {
                throw new Exception($"Illegal box type name. Available names: {GetAvailableNames()}.");
            }

            _typesBox.SelectedIndex = i;
        }

        private string GetAvailableNames()
        {
            // Joins the item texts with ", ": items A, B and C give "A, B, C", and an empty list
            // gives an empty string.
            var names = "";
            for (var i = 0; i < _typesBox.Items.Count; i++)
            {
                names += _typesBox.Items[i].ToString();
                if (i < _typesBox.Items.Count - 1) { names += ", "; }
            }

            return names;
        }

        private void UpdateTypes()
        {
            // Kept so that later notices and the single-type paths can refer to the candidates
            // shown.
            _types = _soundSource.Track.GetSegments(_boxId, true).ToArray();

            var isSingle = _types.Length == 1;
            if (isSingle)
            {
                _selectedType = _types[0];
                _typeLabel.Text = _selectedType.Label;
            }
            else
            {
                // The handler is removed while the list is rebuilt, so Clear, AddRange and the new
                // SelectedItem are not written back to the track as user picks.
                _typesBox.SelectedIndexChanged -= OnTypeSelected;

                _typesBox.BeginUpdate();
                _typesBox.Items.Clear();
                _typesBox.Items.AddRange(_types);
                _selectedType = _soundSource.Track.Items[_boxId].Output;
                _typesBox.SelectedItem = _selectedType;
                _typesBox.EndUpdate();

                _typesBox.SelectedIndexChanged += OnTypeSelected;
            }

            // Exactly one of the label and the list is visible.
            _typeLabel.Visible = isSingle;
            _typesBox.Visible = !isSingle;
        }

        private void OnSoundSourceChanged(object sender, ProjectChangeNotice notice)
        {
            // Skipping this view's own notices avoids a rebuild right after a user pick.
            if (notice.ChangedBy == this) { return; }

            if (!notice.ChangeType.HasFlag(Option.ConfigurationChanged)) { return; }

            // Only boxes with ids up to Track.Index - 1 refresh: with Index 3, boxes 0 to 2 update
            // and box 3 returns here.
            if (_boxId > _soundSource.Track.Index - 1) { return; }

            if (IsSameTypeList() && IsSameSelection()) { return; }

            UpdateTypes();
        }

        /// <summary>
        /// Compares by reference with the box's current output.
        /// </summary>
        private bool IsSameSelection() => _soundSource.Track.Items[_boxId].Output == _selectedType;

        private bool IsSameTypeList()
        {
            var items = _soundSource.Track.GetSegments(_boxId, true).ToArray();

            return _types.Equals(items);
        }

        private void OnTypeSelected(object sender, EventArgs e)
        {
            // An empty selection or an item that is not a BoxShape is treated as an invalid state.
            if (_typesBox.SelectedItem == null) { throw new InvalidOperationException(); }
            var item = _typesBox.SelectedItem as BoxShape;
            if (item == null) { throw new InvalidOperationException(); }
            _soundSource.Track.Contains(_boxId, item);
            // This view is passed as the first argument, and OnSoundSourceChanged skips notices
            // whose ChangedBy is this view.
            _soundSource.OnProjectChanged(this, Option.ConfigurationChanged, ProjectChangedStage.FromGUI);
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes first, whether or not disposing is true, so the source stops calling
            // into this view.
            _soundSource.Changed3 -= OnSoundSourceChanged;

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(BoxTypeView));
            this._typesBox = new System.Windows.Forms.ComboBox();
            this._typeLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _typesBox
            // 
            resources.ApplyResources(this._typesBox, "_typesBox");
            this._typesBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._typesBox.FormattingEnabled = true;
            this._typesBox.Name = "_typesBox";
            this._typesBox.SelectedIndexChanged += this.OnTypeSelected;
            // 
            // _typeLabel
            // 
            this._typeLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this._typeLabel, "_typeLabel");
            this._typeLabel.Name = "_typeLabel";
            // 
            // BoxTypeView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._typeLabel);
            this.Controls.Add(this._typesBox);
            this.Name = "BoxTypeView";
            this.ResumeLayout(false);
        }
    }
}
