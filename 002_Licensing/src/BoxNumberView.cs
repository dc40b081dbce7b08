/*
 * Shows a box's 1-based number in a label and makes it bold while the shared selected element is
 * this box's element. The constructor checks its arguments, builds the label and subscribes to the
 * holder's ValueChanged. On each change, the selected value's position in the definition's
 * Elements is found by reference and compared with the box id. Dispose removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Licensing
{
    internal class BoxNumberView : UserControl
    {
        private readonly int _boxId;
        private readonly IValueHolder3 _selectedElement;
        private readonly IEditableSoundSource _soundSource;

        private bool _isSelected;
        private Font _ownedFont;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label _numberLabel;

        public BoxNumberView(int boxId, IEditableSoundSource legacySoundSource, IValueHolder3 selectedElement)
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

            if (selectedElement == null)
            {
                throw new ArgumentNullException(nameof(selectedElement));
            }

            _boxId = boxId;
            _soundSource = legacySoundSource;
            _selectedElement = selectedElement;

            InitializeComponent();

            // Box 0 shows "1:" and box 4 shows "5:".
            _numberLabel.Text = $"{_boxId + 1}:";

            _selectedElement.ValueChanged += OnSelectedElementChanged;
        }

        internal Label NumberLabel
        {
            get { return _numberLabel; }
        }

        private void OnSelectedElementChanged(object value)
        {
            // Finds the position by reference identity and gives -1 when the value is absent, so
            // no box counts as selected then.
            var n = IndexOf(_soundSource.SourceModel.Definition.Elements, _selectedElement.Value);
            var selected = _boxId == n;
            // Returning when the state is unchanged keeps the font from being replaced on every
            // notification.
            if (_isSelected == selected) { return; }
            _isSelected = selected;
            // The new font is derived from the label's current font and assigned before the
            // previous owned font is disposed. The font the designer gave the label is never held
            // in _ownedFont, so it is never disposed here.
            var previousFont = _ownedFont;
            _ownedFont = _isSelected
                ? new Font(_numberLabel.Font, FontStyle.Bold)
                : new Font(_numberLabel.Font, FontStyle.Regular);
            _numberLabel.Font = _ownedFont;
            previousFont?.Dispose();
        }

        private static int IndexOf<T>(IList<T> list, object item)
        {
            for (var i = 0; i < list.Count; i++)
            {
                if (ReferenceEquals(list[i], item))
                {
                    return i;
                }
            }

            return -1;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
            // Removing the handler stops the holder from calling into a disposed control.
            _selectedElement.ValueChanged -= OnSelectedElementChanged;
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(BoxNumberView));
            this._numberLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _numberLabel
            // 
            resources.ApplyResources(this._numberLabel, "_numberLabel");
            this._numberLabel.Name = "_numberLabel";
            // 
            // BoxNumber
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._numberLabel);
            this.Name = "BoxNumber";
            this.ResumeLayout(false);
        }
    }
}
