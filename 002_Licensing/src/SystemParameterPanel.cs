using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Licensing
{
    // Extensions for the system parameter panel.
    internal class SystemParameterPanel : UserControl
    {
        private IEditableSoundSource _model;
        private System.ComponentModel.IContainer components;
        private GroupBox _groupBoxParameters;
        private Label _labelSourceLabel;
        private TextBox _textBoxSourceLabel;
        private ComboBox _comboBoxFrame;
        private Label _labelSetup;

        public SystemParameterPanel()
        {
            InitializeComponent();
            RegisterTextBoxEvents();
        }

        // The controller whose plate is displayed.
        public IEditableSoundSource Model
        {
            get
            {
                return this._model;
            }
        }

        // The label of the main object [layout]. Used by Fitnesse test runner.
        [Obsolete("Fitnesse test runner access.")]
        public string ModelLabel
        {
            get
            {
                return _model.Label;
            }
            set
            {
                this.ApplyLabel(value);
            }
        }

        // Applies a new source to the panel. Can be null to reset the panel.
        public void SetModel(IEditableSoundSource model)
        {
            // Reference comparison, so reassigning the same source does nothing and never
            // registers its handler twice.
            if ((object)this._model == (object)model) return;
            // Detach from the previous source before replacing it, so it no longer drives this
            // panel.
            this.UnregisterModelEvents();
            this._model = model;
            // A null source clears the text and the frame list and stays unregistered.
            if (this._model == null)
            {
                this._textBoxSourceLabel.Text = string.Empty;
                this._comboBoxFrame.Items.Clear();
                return;
            }
            this.UpdateLabelText();
            this.InitializeFrames();
            this.RegisterModelEvents();
        }

        // Updates the panel's source name text box.
        private void UpdateLabelText()
        {
            this._textBoxSourceLabel.Text = _model.Label;
        }

        // Initializes the frame multiple select list.
        private void InitializeFrames()
        {
            _comboBoxFrame.BeginUpdate();
            this.InitializeFrameItems();
            this.SelectCurrentFrame();
            _comboBoxFrame.EndUpdate();
        }

        // Initializes the items inside the frame multiple select list.
        private void InitializeFrameItems()
        {
            _comboBoxFrame.Items.Clear();
            this.UpdateFrameItems();
        }

        // Updates the frame multiple select list.
        private void UpdateFrames()
        {
            UpdateFrameItems();
            SelectCurrentFrame();
        }

        // Sets the selected frame from currently selected layout.
        private void SelectCurrentFrame()
        {
            foreach (object item in _comboBoxFrame.Items)
            {
                // Matches on the frame key, not the display text. If no item matches, the previous
                // selection is left unchanged.
                if (((NamedChoice)item).Key == _model.Track.Current.Name) // Layout and setup must be equal.
                {
                    _comboBoxFrame.SelectedItem = item;
                    return;
                }
            }
        }

        // Updates the frame combobox.
        private void UpdateFrameItems()
        {
            List<NamedChoice> items = this.GetFrameChoices();
            // Items are reconciled in place rather than cleared, so an unchanged list keeps its
            // selection and raises no selection change.
            UpdateExistingItems(items);
            AddMissingItems(items);
            RemoveObsoleteItems(items);
        }

        // Updates all currently existing items in the frame combobox. Assumes that order has not changed.
        private void UpdateExistingItems(List<NamedChoice> items)
        {
            // Compares by index over the shorter of the two lists. Extra items are handled by the
            // add and remove steps that follow.
            for (int index = 0; index < Math.Min(items.Count(), this._comboBoxFrame.Items.Count); index++)
            {
                NamedChoice current = _comboBoxFrame.Items[index] as NamedChoice;
                NamedChoice updated = items[index];
                if (current.Key != updated.Key || current.Text != updated.Text)
                    _comboBoxFrame.Items[index] = items[index];
            }
        }

        // Adds missing items to the frame combobox.
        private void AddMissingItems(List<NamedChoice> items)
        {
            if (_comboBoxFrame.Items.Count < (items.Count()))
                _comboBoxFrame.Items.AddRange(items.Skip(_comboBoxFrame.Items.Count).Select(item => (object)item).ToArray());
        }

        // Removes items from the frame combobox being obsolete, i.e. existing only in the frame combobox.
        private void RemoveObsoleteItems(List<NamedChoice> items)
        {
            // Always removes the last item, so the count drops by one on each pass until it equals
            // the new list length.
            for (int index = _comboBoxFrame.Items.Count; index > items.Count(); index--)
                _comboBoxFrame.Items.RemoveAt(_comboBoxFrame.Items.Count - 1);
        }

        // Update the label text box when underlying label changes.
        private void RegisterModelEvents()
        {
            _model.Changed3 += OnModelChanged;
        }

        // Unregister directly at the model.
        private void UnregisterModelEvents()
        {
            // Called before the first source is set, when there is nothing to detach.
            if (_model == null) return;
            this._model.Changed3 -= OnModelChanged;
        }

        // Refreshes the label and the frames when the model changes.
        private void OnModelChanged(object sender, ProjectChangeNotice notice)
        {
            UpdateLabelText();
            UpdateFrames();
        }

        // Registers for focus exit of text boxes.
        private void RegisterTextBoxEvents()
        {
            // The label is written back when the text box loses focus, not on every keystroke.
            RegisterFocusExit(_textBoxSourceLabel, ApplyLabel);
        }

        // Registers for focus exit of the text box.
        private static void RegisterFocusExit(TextBox textBox, Action<string> apply)
        {
            s4fgwi.TextBoxCommit.ApplyOnLeave(textBox, apply);
            s4fgwi.TextBoxCommit.ApplyOnEnter(textBox, apply);
        }

        // Applies the selected frame.
        private void OnFrameSelectedIndexChanged(object sender, EventArgs e)
        {
            IPatchSegment frame = this.GetSelectedFrame();
            // Reference comparison, so reselecting the current frame sends no change notice.
            if (_model.Track.Current == frame) return;
            _model.Track.Current = frame;
            // The model itself is passed as sender here, whereas a label change passes the panel. Another frame
            // is a rigging change as well, so the rigging panel rebuilds from it.
            NotifyChanged(_model, Option.ConfigurationChanged | Option.Rigging);
        }

        // Gets the updated frame from the panel's combobox.
        private IPatchSegment GetSelectedFrame()
        {
            // The combo box is a drop-down list, so the selection is always one of the NamedChoice
            // items. First throws if the frame is no longer among the source frames.
            string key = ((NamedChoice)_comboBoxFrame.SelectedItem).Key;
            return this.GetFrames().First(frame => frame.Name == key);
        }

        // Applies the new label.
        private void ApplyLabel(string label)
        {
            // Ignores input when there is no source or the text is unchanged, so focus loss alone
            // triggers no notice.
            if (_model == null || _model.Label == label) return;
            _model.Label = label;
            NotifyChanged(this, Option.LabelChanged);
        }

        // Updates a model propery through a custom setter.
        private void NotifyChanged(object sender, Option option)
        {
            // Marked as coming from the GUI so listeners can tell user edits from model-driven
            // updates.
            _model.OnProjectChanged(sender, option, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }

        // Gets available combobox items from the current system.
        private List<NamedChoice> GetFrameChoices()
        {
            return this.GetFrames().Select(frame => new NamedChoice(frame.Name, frame.Label)).ToList();
        }

        // Gets the source frames of the current system.
        private List<IPatchSegment> GetFrames()
        {
            return _model.Kind.OrderedItems;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SystemParameterPanel));
            this._groupBoxParameters = new GroupBox();
            this._labelSourceLabel = new Label();
            this._textBoxSourceLabel = new TextBox();
            this._comboBoxFrame = new ComboBox();
            this._labelSetup = new Label();
            this._groupBoxParameters.SuspendLayout();
            this.SuspendLayout();
            // 
            // _groupBoxParameters
            // 
            this._groupBoxParameters.Controls.Add(this._labelSourceLabel);
            this._groupBoxParameters.Controls.Add(this._textBoxSourceLabel);
            this._groupBoxParameters.Controls.Add(this._comboBoxFrame);
            this._groupBoxParameters.Controls.Add(this._labelSetup);
            resources.ApplyResources(this._groupBoxParameters, "_groupBoxParameters");
            this._groupBoxParameters.Name = "_groupBoxParameters";
            this._groupBoxParameters.TabStop = false;
            // 
            // _labelSourceLabel
            // 
            resources.ApplyResources(this._labelSourceLabel, "_labelSourceLabel");
            this._labelSourceLabel.Name = "_labelSourceLabel";
            // 
            // _textBoxSourceLabel
            // 
            resources.ApplyResources(this._textBoxSourceLabel, "_textBoxSourceLabel");
            this._textBoxSourceLabel.Name = "_textBoxSourceLabel";
            // 
            // _comboBoxFrame
            // 
            resources.ApplyResources(this._comboBoxFrame, "_comboBoxFrame");
            this._comboBoxFrame.DropDownStyle = ComboBoxStyle.DropDownList;
            this._comboBoxFrame.FormattingEnabled = true;
            this._comboBoxFrame.Name = "_comboBoxFrame";
            this._comboBoxFrame.SelectedIndexChanged += new EventHandler(this.OnFrameSelectedIndexChanged);
            // 
            // _labelSetup
            // 
            resources.ApplyResources(this._labelSetup, "_labelSetup");
            this._labelSetup.Name = "_labelSetup";
            // 
            // SystemParameterPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._groupBoxParameters);
            this.Name = "SystemParameterPanel";
            this._groupBoxParameters.ResumeLayout(false);
            this._groupBoxParameters.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
