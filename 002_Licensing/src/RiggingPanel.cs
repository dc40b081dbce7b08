using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Licensing {
    /// <summary>Panel within secondary properties.</summary>
    internal class RiggingPanel : UserControl {
        #region Fields

        /// <summary>Contains the list of boxes (the controls, not the data until now).</summary>
        private readonly IList<CoverageBoxRow> _boxControlList;

        /// <summary>The group rigging.</summary>
        private IPatchSegment _groupRigging;

        /// <summary>The cba.</summary>
        private IObservableSeries<IVoiceHandle> _cba;

        /// <summary>Discrete xfm settings.</summary>
        private IToggleSource _discreteXfmSettings;

        /// <summary>The nuber of boxes.</summary>
        private int _numberOfBoxes;

        /// <summary>Highlighting cab.</summary>
        private IValueHolder3 _highlightingCab;

        /// <summary>The highlighted coverage area.</summary>
        private IValueHolder3 _highlightingHighlightedCoverageArea;

        /// <summary>The project.</summary>
        private IDocumentState _project;

        /// <summary>The display pinpoints.</summary>
        private IEditableSoundSource _displayLdspkrSetup;

        /// <summary>The show dialog copy setup to another instance.</summary>
        private Action _showDialogCopySetupToAnotherInstance;

        /// <summary>The source.</summary>
        private IObservableSeries<IPanelModel> _source;

        /// <summary>The weight.</summary>
        private double _weight;

        /// <summary>Factory for AutoSplay GUI instances</summary>
        private s4fgi.AutoSplayViewFactory _autoSplayViewFactory;

        /// <summary>The undo/redo handler</summary>
        private Persistence2.IWorker _undoRedoHandler;
        #endregion

        #region Construction

        /// <summary>
        /// Basic Constructor. Starts the initialization of the inner components.
        /// </summary>
        public RiggingPanel() {
            _boxControlList = new List<CoverageBoxRow>();
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // The components must exist before the steps below, since they configure the combo box
            // and the table padding.
            _initializeComponent();
            _reserveScrollBarSpace();
            // Filling the combo box selects index 0, which raises _onGroupSizeChanged. It returns
            // early because no setup is bound yet.
            _fillGroupSizeComboBox();
            _updateVisabilityOfCabinetGroupItems();

            _boxesTypeStackPanel.SizeChanged += _onBoxesTypeStackPanelOnSizeChanged;
            // Static and global events keep this panel reachable until Dispose unsubscribes them.
            Persistence2.Units.UnitSystemChanged += _onDisplayedUnitSystemChanged;
            MainForm.Settings2.PropertyChanged += _onOptionsGroupCabinetGainsChanged;
            StaticState.ActiveDocument = this;
        }

        /// <summary>Provides access to the number of boxes.</summary>
        public int BoxCount {
            get { return _numberOfBoxes; }
        }

        /// <summary>Provides access to the selected group size.</summary>
        public int GroupSize {
            // The combo box holds 1 to 4 in order, so index 0 to 3 maps to sizes 1 to 4.
            get { return _groupSizeComboBox.SelectedIndex + 1; }
        }

        /// <summary>Provides access to the _weightTextBox.Text.</summary>
        public string WeightText {
            get { return _weightTextBox.Text; }
        }
        #endregion

        #region Methods
        /// <summary>Binds a model to this control.</summary>
        /// <param name="p_project">The project parent.</param>
        /// <param name="highlightedElement">The highlighting cab.</param>
        /// <param name="highlightedCoverageArea">The highlighted coverage area.</param>
        /// <param name="soundSources">The source.</param>
        /// <param name="coverageAreas">The cba.</param>
        /// <param name="coverageAreaSettings">The discrete xfm settings.</param>
        /// <param name="showDialogCopySetupToAnotherInstance">The show dialog copy setup to another instance.</param>
        /// <param name="autoSplayViewFactory">Needed to open splay calculation dialog.</param>
        /// <param name="undoRedoHandler">For opening undoable dialogs</param>
        [Obsolete("Will be refactored to MVC pattern. This will probably move to the controller ctor.")]
		public void Initialize(IDocumentState p_project, IValueHolder3 highlightedElement, IValueHolder3 highlightedCoverageArea, IObservableSeries<IPanelModel> soundSources, IObservableSeries<IVoiceHandle> coverageAreas, IToggleSource coverageAreaSettings, Action showDialogCopySetupToAnotherInstance, s4fgi.AutoSplayViewFactory autoSplayViewFactory, Persistence2.IWorker undoRedoHandler) {
            Validation.ArgumentGuard.ThrowIfNullNamed(p_project, "project");
            Validation.ArgumentGuard.ThrowIfNullNamed(highlightedElement, "highlightedElement");
            Validation.ArgumentGuard.ThrowIfNullNamed(highlightedCoverageArea, "highlightedCoverageArea");
            Validation.ArgumentGuard.ThrowIfNullNamed(soundSources, "soundSources");
            Validation.ArgumentGuard.ThrowIfNullNamed(coverageAreas, "coverageAreas");
            Validation.ArgumentGuard.ThrowIfNullNamed(coverageAreaSettings, "coverageAreaSettings");
            Validation.ArgumentGuard.ThrowIfNullNamed(showDialogCopySetupToAnotherInstance, "showDialogCopySetupToAnotherInstance");
            Validation.ArgumentGuard.ThrowIfNullNamed(autoSplayViewFactory, "autoSplayViewFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(undoRedoHandler, "undoRedoHandler");
            this._project = p_project;
            this._highlightingCab = highlightedElement;
            this._highlightingHighlightedCoverageArea = highlightedCoverageArea;
            this._source = soundSources;
            this._cba = coverageAreas;
            this._discreteXfmSettings = coverageAreaSettings;
            this._showDialogCopySetupToAnotherInstance = showDialogCopySetupToAnotherInstance;
            this._autoSplayViewFactory = autoSplayViewFactory;
            this._undoRedoHandler = undoRedoHandler;
        }

        /// <summary>Binds a secondary properties to this control.</summary>
        /// <param name="displayLdspkrSetup">The display pinpoints.</param>
        public void BindSession(IEditableSoundSource displayLdspkrSetup) {
            // Detaches from the previous setup first, so only the bound setup can send change
            // notices to this panel.
            _removeEventHandlers();
            this._displayLdspkrSetup = displayLdspkrSetup;
            // Passing null leaves the panel unbound and skips the refresh. The controls keep
            // showing the previous rows.
            if (this._displayLdspkrSetup == null) {
                return;
            }
            _groupRigging = this._displayLdspkrSetup.Track.Current;
            _numberOfBoxes = this._displayLdspkrSetup.Track.Index;
            _refreshPanel();
            _addEventHandlers();
        }

        /// <summary>
        /// Looks up the row through _mapCabNoToIndex, so boxNumber counts boxes as the setup
        /// numbers them, not as the rows appear on screen.
        /// </summary>
        internal string GetBoxType(int boxNumber) {
            _validateBoxNumber(boxNumber);

            return ((BoxTypeView) _boxControlList[_mapCabNoToIndex(boxNumber)].SoundSourceSelector).GetTypeName();
        }

        internal string GetBoxAngle(int boxNumber) {
            _validateBoxNumber(boxNumber);

            return ((BoxAngleEditor) _boxControlList[_mapCabNoToIndex(boxNumber)].BoxAngleView).GetSelectedAngleLabel();
        }

        public void SetBoxAngle(int boxNumber, string angle) {
            _validateBoxNumber(boxNumber);
            ComboBox combobox = ((BoxAngleEditor) _boxControlList[_mapCabNoToIndex(boxNumber)].BoxAngleView).AnglesBox;
            var splayAngles = combobox.Items.Cast<Persistence2.LabeledValue>().Select(item => item.Label);
            // Matches the exact label text. The exception below lists every label the combo box
            // offers, joined with " | ".
            int angleIndex = splayAngles.ToList().IndexOf(angle);
            if (angleIndex < 0) {
                throw new Exception("Unknown angle " + angle + ". Possible angles: " + splayAngles.Aggregate((a,b) => a + " | " + b));
            }
            combobox.SelectedIndex = angleIndex;
        }

        /// <summary>
        /// Turns a box number into an index in _boxControlList. With visible rigging the rows are
        /// added in ascending order, so the index is the number itself. Otherwise they are added in
        /// descending order, so 4 boxes put box 0 at index 3 and box 3 at index 0.
        /// </summary>
        private int _mapCabNoToIndex(int cabNo) {
            if (_groupRigging.IsVisible) {
                return cabNo;
            }
            else {
                return _boxControlList.Count - cabNo - 1;
            }
        }

        public double GetBoxGain(int boxNumber) {
            _validateBoxNumber(boxNumber);
            // With visible rigging the gain column starts with an empty placeholder label, so
            // every gain control sits one place lower than its row. In the other layout there is
            // no placeholder, only the reversed order.
            int mappedNo = (_groupRigging.IsVisible ? _mapCabNoToIndex(boxNumber + 1) : _mapCabNoToIndex(boxNumber)); // +1 because no gain for virtual box 0.
            // The cast assumes the mapped control is a ComboBox, so the placeholder label must
            // never be reached here.
            ComboBox combobox = (ComboBox) _boxesGainStackPanel.Controls[mappedNo];
            return double.Parse(combobox.SelectedItem.ToString());
        }

        private void _validateBoxNumber(int boxNumber) {
            // Valid numbers run from 0 to one less than the number of rows built by the last
            // rebuild, not the current model count.
            if (boxNumber < 0 || boxNumber >= _boxControlList.Count) {
                throw new Exception("Illegal box number.");
            }
        }

        internal void SetBoxType(int boxNumber, string boxTypeName) {
            _validateBoxNumber(boxNumber);
            ((BoxTypeView) _boxControlList[_mapCabNoToIndex(boxNumber)].SoundSourceSelector).SetTypeName(boxTypeName);
        }

        internal void SetBoxGain(int boxNumber, double gain) {
            _validateBoxNumber(boxNumber);
            // Same offset as in GetBoxGain: skip the placeholder label in the gain column when the
            // rigging is visible.
            int mappedNo = (_groupRigging.IsVisible ? _mapCabNoToIndex(boxNumber + 1) : _mapCabNoToIndex(boxNumber));
            SetComboBoxToSelectedItem((ComboBox)_boxesGainStackPanel.Controls[mappedNo], gain);
        }

        private static void SetComboBoxToSelectedItem(ComboBox comboBox, double gain) {
            foreach (object item in comboBox.Items) {
                double curItem = double.Parse(item.ToString());
                // Items are compared as parsed doubles within 1e-8, so a gain of 0.5 matches an
                // item whose text parses to 0.5 even if its formatting differs.
                if (Math.Abs(gain - curItem) < 0.00000001) {
                    comboBox.SelectedItem = item;
                    return;
                }
            }

            // Only values already offered by the combo box can be selected; anything else throws.
            throw new Exception("Gain value not found in box gain combobox.");
        }

        /// <summary>Reserves room for the vertical scroll bar at the right side of the rigging table.</summary>
        private void _reserveScrollBarSpace() {
            int scrollBarWidth = SystemInformation.VerticalScrollBarWidth;
            // Padding on the right keeps the columns from being covered when the vertical scroll
            // bar appears.
            _tableLayoutRigging.Padding = new Padding(0, 0, scrollBarWidth, 0);
        }

        /// <summary>Makes sure the rigging panel is sized to the cabinet type panel during creation. In design mode, there's a different cab type size. At runtime, cab type are drawn wider for better readability.</summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event information.</param>
        private void _onBoxesTypeStackPanelOnSizeChanged(object sender, EventArgs e) {
            // Every row in the type column stretches to the column's width, so longer type names
            // stay readable after a resize.
            foreach (Control boxTypeControl in _boxesTypeStackPanel.Controls) {
                boxTypeControl.Width = _boxesTypeStackPanel.Width;
            }
        }

        private void _refreshPanel() {
            _boxCountFillComboBox();
            _validateGroupSizeHasChanged();
            // The weight is converted to the displayed unit system before it is shown.
            _setWeightInTextBox(_getSizeForPlatform());
            _updateCabinetImpedance();
            _rebuildStackPanels();
            _resetGroupSizeSelection();
            _autoSplayButtonsSet();
        }

        /// <summary>
        /// The displayed weight follows the active unit system; the rows are not affected.
        /// </summary>
        private void _onDisplayedUnitSystemChanged(bool unitSystem) {
            if (_displayLdspkrSetup == null) {
                return;
            }
            _setWeightInTextBox(_getSizeForPlatform());
        }

        /// <summary>Fills the group size combo box with the sizes 1 to 4.</summary>
        private void _fillGroupSizeComboBox(){
            for (int n = 1; n <= 4; n++) {
                _groupSizeComboBox.Items.Add(n);
            }

            _groupSizeComboBox.SelectedIndex = 0; // set to single selection
        }


        /// <summary>An event, Observer pattern, that is raised when the project is changed</summary>
        /// <param name="sendr">The sender.</param>
        /// <param name="cause">The cause.</param>
        private void _onProjectChanged(object sendr, ProjectChangeNotice cause) {
            // These two run on every change notice, before the flag filter, so the auto splay
            // button and the group size selection also follow changes that do not concern the
            // rigging.
            _validateGroupSizeHasChanged();
            _resetGroupSizeSelection();
            // Despite its name, _hasProjectChanged returns true when the Rigging flag is absent;
            // such notices stop here.
            if (_hasProjectChanged(cause)) {
                return;
            }
            _updateWeightTextBox();
            // The rows are only rebuilt when the rigging object was replaced or the box count
            // changed. Gain or angle edits inside the rows do not recreate the controls.
            if (!_isBoxTypeChanged() && !_isBoxAmountChanged()) {
                return;
            }
            _boxCountFillComboBox();
            _rebuildStackPanels();
            _updateCabinetImpedance();
        }

        /// <summary>Updates the weight text box.</summary>
        private void _updateWeightTextBox() {
            double weightVal = _getSizeForPlatform();
            if (this._isWeightNewDifferent(weightVal)) {
                _setWeightInTextBox(weightVal);
            }
        }

        private static bool _hasProjectChanged(ProjectChangeNotice cause) {
            return !cause.ChangeType.HasFlag(Option.Rigging);
        }

        private double _getSizeForPlatform() {
            return Persistence2.Units.ToImperialWeight(_displayLdspkrSetup.Track.Duration);
        }

        private bool _isWeightNewDifferent(double weightVal) {
            // The threshold is double.Epsilon, so any difference at all counts as new and the text
            // box is rewritten.
            return Math.Abs(_weight - weightVal) > double.Epsilon;
        }

        /// <summary>Determines if we should re-generate the boxes text fields.</summary>
        /// <returns>True if it box type changed, false otherwise.</returns>
        private bool _isBoxTypeChanged() {
            // Compares by reference, so a different rigging object counts as a change even when it
            // holds equal values.
            return !ReferenceEquals(_groupRigging, _displayLdspkrSetup.Track.Current);
        }

        private bool _isBoxAmountChanged() {
            return _numberOfBoxes != _displayLdspkrSetup.Track.Index;
        }

        /// <summary>Adds event handlers.</summary>
        private void _addEventHandlers() {
            _displayLdspkrSetup.Changed3 += _onProjectChanged;
        }

        /// <summary>Removes the event handlers if there are any.</summary>
        private void _removeEventHandlers() {
            if (_displayLdspkrSetup == null) {
                return;
            }
            _displayLdspkrSetup.Changed3 -= _onProjectChanged;
        }

        /// <summary>Selects group size in combo box according to project setting.</summary>
        private void _resetGroupSizeSelection() {
            // Expects the stored group size to be between 1 and 4. Setting the index raises
            // _onGroupSizeChanged, which runs _applyGroupSize through the undo handler.
            _groupSizeComboBox.SelectedIndex = _displayLdspkrSetup.Track.Count - 1;
        }

        /// <summary>Enables/disables the copy setup button for practical use.</summary>
        private void _autoSplayButtonsSet() {
            var undefinedAngleBoxes = new List<IEditableSoundSource>();
            // Stops at the first other setup with the same kind name. One match is enough to offer
            // copying, and the setup itself is skipped by reference.
            foreach (ISoundSourceItem setup in _project.SoundSourceItems) {
                IEditableSoundSource comparable = setup as IEditableSoundSource;
                if (comparable == null)
                    continue;
                if (comparable.Kind.NameText.CompareTo(_displayLdspkrSetup.Kind.NameText) != 0)
                    continue;
                if (ReferenceEquals(comparable, _displayLdspkrSetup))
                    continue;
                undefinedAngleBoxes.Add(comparable);
                break;
            }
            // Copying is offered only when such a setup exists and the displayed setup does not
            // report itself as modified.
            _buttonCopyTo.Enabled = undefinedAngleBoxes.Count > 0 && !_isSplayed();
        }

        private bool _isSplayed() {
            var persistable = _displayLdspkrSetup as IPersistable;
            // A setup that does not implement IPersistable is treated as unmodified.
            return persistable != null && persistable.Modified;
        }

        /// <summary>Re-generates the text fields stack panels, where needed.</summary>
        private void _rebuildStackPanels() {
            // Layout stays suspended while all four columns are cleared and refilled, so the panel
            // is not laid out again after each added control.
            _tableLayoutRigging.SuspendLayout();
            _boxesNumberStackPanel.SuspendLayout();
            _boxesTypeStackPanel.SuspendLayout();
            _boxesGainStackPanel.SuspendLayout();
            _boxesAngleStackPanel.SuspendLayout();
            _boxesNumberStackPanel.Controls.Clear();
            _boxesTypeStackPanel.Controls.Clear();
            _boxesGainStackPanel.Controls.Clear();
            _boxesAngleStackPanel.Controls.Clear();
            // Remove old form elements
            foreach (CoverageBoxRow boxFormElementPresenter in _boxControlList.ToArray()) {
                boxFormElementPresenter.Dispose();
            }

            _boxControlList.Clear();
            // The rigging and count are read again here, so the change checks in _onProjectChanged
            // compare against what is actually shown.
            _groupRigging = this._displayLdspkrSetup.Track.Current;
            _numberOfBoxes = this._displayLdspkrSetup.Track.Index;
            // Each row is 21 pixels high plus a bottom margin of 3, which gives a 24 pixel pitch
            // shared by all four columns.
            const int boxHeight = 21; // +3 Margin = 24
            // Visible rigging: the group row is on top, with placeholders in the other columns,
            // and the boxes follow in ascending order. Otherwise the boxes are listed in
            // descending order and the group row is at the bottom.
            if (_groupRigging.IsVisible) {
                _addEmptyAngleLabel(boxHeight);
                _addGroupType(_groupRigging, boxHeight);
                _addEmptyGainBox(boxHeight);
                _addEmptyBoxes(boxHeight);
                for (var i = 0; i < _numberOfBoxes; i++) {
                    _addBox(i, boxHeight);
                }
            } else {
                _addEmptyBoxes(boxHeight);
                for (int i = _numberOfBoxes - 1; i >= 0; i--) {
                    _addBox(i, boxHeight);
                }
                _addGroupType(_groupRigging, boxHeight);
            }
            _boxesNumberStackPanel.ResumeLayout(false);
            _boxesNumberStackPanel.PerformLayout();
            _boxesTypeStackPanel.ResumeLayout(false);
            _boxesTypeStackPanel.PerformLayout();
            _boxesGainStackPanel.ResumeLayout(false);
            _boxesGainStackPanel.PerformLayout();
            _boxesAngleStackPanel.ResumeLayout(false);
            _boxesAngleStackPanel.PerformLayout();
            _tableLayoutRigging.ResumeLayout();
            this.PerformLayout();
        }

        /// <summary>Adds a box.</summary>
        /// <param name="boxNumber">The box number virtual or not.</param>
        /// <param name="boxHeight">Height of the boxe.</param>
        private void _addBox(int boxNumber, int boxHeight) {
            // Each row gives one control to each of the four columns. All columns must receive the
            // same number of entries in the same order, or the index mapping above breaks.
            CoverageBoxRow boxFormElementPresenter = new CoverageBoxRow(boxNumber, this._displayLdspkrSetup, _highlightingCab, _highlightingHighlightedCoverageArea, _source, _cba, _discreteXfmSettings, boxHeight);
            _boxesNumberStackPanel.Controls.Add(boxFormElementPresenter.CoverageSelector);
            // Set before the control is added, so a new row already has the column width and does
            // not wait for the next SizeChanged.
            boxFormElementPresenter.SoundSourceSelector.Width = _boxesTypeStackPanel.Width;
            _boxesTypeStackPanel.Controls.Add(boxFormElementPresenter.SoundSourceSelector);
            _boxesGainStackPanel.Controls.Add(boxFormElementPresenter.AngleCombo);
            _boxesAngleStackPanel.Controls.Add(boxFormElementPresenter.BoxAngleView);
            _boxControlList.Add(boxFormElementPresenter);
        }

        /// <summary>Adds an empty label of half height to the angle stack panel.</summary>
        /// <param name="boxHeight">Height of the box.</param>
        private void _addEmptyBoxes(int boxHeight) {
            // Half a row high. It shifts the angle column down by half a pitch relative to the box
            // rows.
            Label boxNumber = new Label { Height = boxHeight / 2 ,Margin = new Padding(0, 0, 0, 3)};
            _boxesAngleStackPanel.Controls.Add(boxNumber);
        }

        /// <summary>Adds an empty gain box.</summary>
        /// <param name="boxHeight">Height of the box.</param>
        private void _addEmptyGainBox(int boxHeight) {
            Label boxNumber = new Label {Height = boxHeight ,Margin = new Padding(0, 0, 0, 3)};
            _boxesGainStackPanel.Controls.Add(boxNumber);
        }

        /// <summary>Adds an empty box number label.</summary>
        /// <param name="boxHeight">Height of the box.</param>
        private void _addEmptyAngleLabel(int boxHeight) {
            Label boxNumber = new Label { Height = boxHeight, Margin = new Padding(0, 0, 0, 3) };
            _boxesNumberStackPanel.Controls.Add(boxNumber);
        }

        /// <summary>Adds the group type.</summary>
        /// <param name="groupType">Type of the group.</param>
        /// <param name="boxHeight">Height of the box.</param>
        private void _addGroupType(IPatchSegment groupType, int boxHeight) {
            Label boxNumber = new Label {
                Text = groupType.Label,
                BorderStyle = BorderStyle.FixedSingle,
                FlatStyle = FlatStyle.Flat,
                TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                Height = boxHeight,
                Margin = new Padding(0, 0, 0, 3)
            };
            _boxesTypeStackPanel.Controls.Add(boxNumber);
        }

        /// <summary>Passes the current setup to the pinpoints panel.</summary>
        private void _updateCabinetImpedance() {
            // The pinpoints panel is only updated while a setup is bound.
            if ( this._displayLdspkrSetup == null )
                return;
            _panelPinpoints.SetSoundSource(this._displayLdspkrSetup);
        }

        /// <summary>Selects possible box counts in the combo box and selects the appropriate one.</summary>
        private void _boxCountFillComboBox() {
            // Detached while the list is refilled, so setting SelectedIndex here does not write
            // the box count back to the setup and start another refresh.
            _boxCountComboBox.SelectedIndexChanged -= _onBoxesAmountChanged;
            _boxCountComboBox.BeginUpdate();
            _boxCountComboBox.Items.Clear();
            // The range runs from Current.Count up to the smaller of Current.Index and the global
            // maximum. For example, Count 2, Index 12 and a maximum of 8 give the items 2 to 8.
            int maxBoxes = Math.Min(_displayLdspkrSetup.Track.Current.Index, MainForm.Settings2.LinearrayMaxBoxcount);
            int minBoxes = _displayLdspkrSetup.Track.Current.Count;
            int selectionIndex = 0;
            for (int i = minBoxes; i <= maxBoxes; i++) {
                // Remembers the position of the current count. With 2 to 8 listed and Index 5,
                // it selects index 3. If the count is outside the range, the first item stays
                // selected.
                if (i == _displayLdspkrSetup.Track.Index) {
                    selectionIndex = _boxCountComboBox.Items.Count;
                }
                _boxCountComboBox.Items.Add(i);
            }
            _boxCountComboBox.SelectedIndex = selectionIndex;
            _boxCountComboBox.EndUpdate();
            _boxCountComboBox.SelectedIndexChanged += _onBoxesAmountChanged;
        }

        /// <summary>Updates the weight text box.</summary>
        private void _setWeightInTextBox(double weight) {
            // Caches the shown value so _updateWeightTextBox can skip unchanged weights. The Tag
            // keeps the unrounded number.
            this._weight = weight;
            _weightTextBox.Tag = weight;
            // Two decimals followed by the unit, so a weight of 123.456 is shown as "123.46" plus
            // the current weight unit.
            _weightTextBox.Text = string.Format("{0:F2} {1}", weight, Persistence2.Units.WeightUnit);
        }

        /// <summary> Handles the Click event of the _buttonAutoSplay control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void _onAutoSplayClick(object sender, EventArgs e) {
            // Determine the correct soundSource
            IPanelModel asource = _source.Items.SingleOrDefault(_isSourceOfSetup);
            if (asource != null) {
                s4soas.ISearchContext source = new NodeCollection(asource);
                new TiltLineBuilder(SoundScene.Current, source, _displayLdspkrSetup.Effects, _autoSplayViewFactory).Show();
            }
        }

        /// <summary>Determines whether the given source belongs to the displayed setup.</summary>
        /// <param name="source">The source.</param>
        private bool _isSourceOfSetup(IPanelModel source) {
            return source.Tag == _displayLdspkrSetup.Tag;
        }

        /// <summary>Opens the auto splay dialog for the displayed setup.</summary>
        public void RunAutoSplay() {
            // The click handler ignores its arguments, so it can be called with nulls.
            _onAutoSplayClick(null, null);
        }

        /// <summary>Sets the inner box count of this group setting.</summary>
        /// <param name="boxCount">The box count.</param>
        public void SetBoxCount(int boxCount) {
            // An unchanged count does nothing: it neither writes the model nor refreshes the
            // panel.
            if (boxCount.Equals(_numberOfBoxes)) {
                return;
            }
            // The field has to be set before the call below, which reads it to write the model.
            _numberOfBoxes = boxCount; // Changes this.boxCount
            _onBoxesAmountChanged();
            // The refresh refills the box count combo box with its handler detached, so the
            // selection follows the new count without firing again.
            _refreshPanel();
        }

        /// <summary>Sets the inner group size setting.</summary>
        /// <param name="selectedIndex">Index of the selected.</param>
        public void SetGroupSize(int selectedIndex) {
            // Takes the 1-based group size. Setting the index fires _onGroupSizeChanged, which
            // stores the value as an undoable action.
            _groupSizeComboBox.SelectedIndex = selectedIndex - 1;
        }

        /// <summary>A projectded method.</summary>
        private void _onBoxesAmountChanged(object sender ,EventArgs e) {
            if (_displayLdspkrSetup == null) {
                return;
            }
            // Reverses the fill above: the item at index 3 with a minimum of 2 means 5 boxes. This
            // only holds while the items are consecutive integers starting at Current.Count.
            _numberOfBoxes = _boxCountComboBox.SelectedIndex + this._displayLdspkrSetup.Track.Current.Count;
            _onBoxesAmountChanged();
            _refreshPanel();
        }

        /// <summary>Part of refreshing the rigging panel. Separated for telvetix of use.</summary>
        private void _onBoxesAmountChanged() {
            //Every time the number of boxes changes, we are triggering a project changed event.
            int boxNo = _numberOfBoxes;
            if (_displayLdspkrSetup == null)
                return;
            _displayLdspkrSetup.Track.Index = boxNo;
            _displayLdspkrSetup.OnProjectChanged(this, Option.Rigging, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }

        /// <summary>Enables the auto splay button only if there are multiple boxes and an audience zone lies in front of the setup.</summary>
        private void _validateGroupSizeHasChanged() {
            // Auto splay needs more than one box and at least one audience zone whose area path,
            // taken relative to the setup's origin and angle, has a point with positive X.
            bool isMultiBox = _displayLdspkrSetup.Track.Index > 1;
            if (isMultiBox) {
                bool foundSelected = false;
                foreach (AudienceZone coverageArea in _project.AudienceZones) {
                    // Once a match is found, the remaining zones are skipped without computing
                    // their paths.
                    if (foundSelected) {
                        continue;
                    }
                    List<GraphicsPath> spotsPath = coverageArea.GetAreaPaths(_displayLdspkrSetup.OriginX, _displayLdspkrSetup.OriginY, _displayLdspkrSetup.Angle, true);
                    if (spotsPath.Count <= 0) {
                        continue;
                    }
                    for (int j = 0; !foundSelected && j < spotsPath.Count; j++) {
                        for (int i = 0; i < spotsPath[j].PointCount; i++) {
                            if (spotsPath[j].PathPoints[i].X > 0f) {
                                foundSelected = true;
                                break;
                            }
                        }
                    }
                }

                // For multiple boxes the result depends only on the zone check. A single box
                // always disables the button.
                isMultiBox = foundSelected;
            }
            // Writes Enabled only when it differs, since this runs on every change notice.
            if (_buttonAutoSplay.Enabled != isMultiBox) {
                _buttonAutoSplay.Enabled = isMultiBox;
            }
        }

        /// <summary>Handles the Click event of the copy setup button.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void _onCopySetupToOtherInstancesClick(object sender, EventArgs e) {
            _showDialogCopySetupToAnotherInstance.Invoke();
        }

        #region Grouping Capability

        /// <summary>Hides/shows the group size combo box depending if cabinet grouping is supported. Works in conjunction with _onOptionsGroupCabinetGainsChanged</summary>
        private void _hideElementsIfGroupCabinetUnavailable() {
            // Visible also reads false while the parent is not shown, so both elements are always
            // set here.
            _groupSizeLabel.Visible = false;
            _groupSizeComboBox.Visible = false;
        }

        private void _showElementsIfGroupCabinetUnavailable() {
            if ( _groupSizeLabel.Visible == true ) {
                // already visible
                return;
            }
            if (_displayLdspkrSetup != null) {
                // Syncs the selection with the setup before the elements become visible again, so
                // the user never sees a stale size.
                _groupSizeComboBox.SelectedIndex = _displayLdspkrSetup.Track.Count - 1;
            }
            _groupSizeLabel.Visible = true;
            _groupSizeComboBox.Visible = true;
        }

        /// <summary>Handles a change of the group size selection as an undoable action.</summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event information.</param>
        private void _onGroupSizeChanged(object sender, EventArgs e) {
            // Also ignores the selection made by _fillGroupSizeComboBox in the constructor,
            // because no setup is bound yet.
            if (_displayLdspkrSetup == null) {
                return;
            }
            _undoRedoHandler.Schedule(_applyGroupSize);
        }

        /// <summary>Writes the selected group size to the setup.</summary>
        private void _applyGroupSize() {
            // Maps the 0-based index back to the 1-based group size that is stored.
            _displayLdspkrSetup.Track.Count = _groupSizeComboBox.SelectedIndex + 1;
        }

        /// <summary>Subscribed event handler for option changes. Hides/shows the group size combo box depending if group cabinet gains are enabled.</summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Property changed event information.</param>
        private void _onOptionsGroupCabinetGainsChanged(object sender, PropertyChangedEventArgs e) {
            // Only this one setting changes which elements are visible; all other changes are
            // ignored.
            if ( e.PropertyName != @"GroupCabinetGainsEnabled" ) {
                return;
            }
            _updateVisabilityOfCabinetGroupItems();
        }

        /// <summary>Shows or hides the group size elements according to the group cabinet gains option.</summary>
        private void _updateVisabilityOfCabinetGroupItems() {
            if ( MainForm.Settings2.GroupCabinetGainsEnabled ) {
                _showElementsIfGroupCabinetUnavailable();
            } else {
                _hideElementsIfGroupCabinetUnavailable();
            }
        }
        #endregion

        #endregion

        #region Designer Generated Code

        /// <summary>Clean up any resources being used.</summary>
        /// <param name="disposing">true if managed resources should be disposed, false otherwise.</param>
        protected override void Dispose(bool disposing) {
            // The static events are removed whether or not disposing is true, since they would
            // otherwise keep the panel alive.
            Persistence2.Units.UnitSystemChanged -= _onDisplayedUnitSystemChanged;
            MainForm.Settings2.PropertyChanged -= _onOptionsGroupCabinetGainsChanged;
            if (disposing) {
                _removeEventHandlers();
            }
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void _initializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RiggingPanel));
            _groupBoxRigging = new GroupBox();
            _tableLayoutRigging = new TableLayoutPanel();
            _labelHeaderCabinet = new Label();
            _labelHeaderGain = new Label();
            _labelHeaderAngle = new Label();
            _boxesTypeStackPanel = new FlowLayoutPanel();
            _boxesGainStackPanel = new FlowLayoutPanel();
            _boxesAngleStackPanel = new FlowLayoutPanel();
            _boxesNumberStackPanel = new FlowLayoutPanel();
            _panelGroupSize = new Panel();
            _groupSizeLabel = new Label();
            _groupSizeComboBox = new ComboBox();
            _buttonCopyTo = new Button();
            _panelPinpoints = new PinPointPanel();
            _panelWeight = new Panel();
            _weightTextBox = new TextBox();
            _weightCaptionLabel = new Label();
            _panelBoxCount = new Panel();
            _boxCountComboBox = new ComboBox();
            _boxCountCaptionLabel = new Label();
            _buttonAutoSplay = new Button();
            _groupBoxRigging.SuspendLayout();
            _tableLayoutRigging.SuspendLayout();
            _panelGroupSize.SuspendLayout();
            _panelWeight.SuspendLayout();
            _panelBoxCount.SuspendLayout();
            SuspendLayout();
            // 
            // _groupBoxRigging
            // 
            _groupBoxRigging.Controls.Add(_tableLayoutRigging);
            _groupBoxRigging.Controls.Add(_panelGroupSize);
            _groupBoxRigging.Controls.Add(_buttonCopyTo);
            _groupBoxRigging.Controls.Add(_panelPinpoints);
            _groupBoxRigging.Controls.Add(_panelWeight);
            _groupBoxRigging.Controls.Add(_panelBoxCount);
            resources.ApplyResources(_groupBoxRigging, "_groupBoxRigging");
            _groupBoxRigging.Name = "_groupBoxRigging";
            _groupBoxRigging.TabStop = false;
            // 
            // _tableLayoutRigging
            // 
            resources.ApplyResources(_tableLayoutRigging, "_tableRigging");
            _tableLayoutRigging.Controls.Add(_labelHeaderCabinet, 1, 0);
            _tableLayoutRigging.Controls.Add(_labelHeaderGain, 2, 0);
            _tableLayoutRigging.Controls.Add(_labelHeaderAngle, 3, 0);
            _tableLayoutRigging.Controls.Add(_boxesTypeStackPanel, 1, 1);
            _tableLayoutRigging.Controls.Add(_boxesGainStackPanel, 2, 1);
            _tableLayoutRigging.Controls.Add(_boxesAngleStackPanel, 3, 1);
            _tableLayoutRigging.Controls.Add(_boxesNumberStackPanel, 0, 1);
            _tableLayoutRigging.Name = "_tableRigging";
            // 
            // _labelHeaderCabinet
            // 
            _labelHeaderCabinet.AutoEllipsis = true;
            resources.ApplyResources(_labelHeaderCabinet, "_labelHeaderCabinet");
            _labelHeaderCabinet.Name = "_labelHeaderCabinet";
            // 
            // _labelHeaderGain
            // 
            _labelHeaderGain.AutoEllipsis = true;
            resources.ApplyResources(_labelHeaderGain, "_labelHeaderGain");
            _labelHeaderGain.Name = "_labelHeaderGain";
            // 
            // _labelHeaderAngle
            // 
            _labelHeaderAngle.AutoEllipsis = true;
            resources.ApplyResources(_labelHeaderAngle, "_labelHeaderAngle");
            _labelHeaderAngle.Name = "_labelHeaderAngle";
            // 
            // _boxesTypeStackPanel
            // 
            resources.ApplyResources(_boxesTypeStackPanel, "_boxesTypeStackPanel");
            _boxesTypeStackPanel.BackColor = SystemColors.Control;
            _boxesTypeStackPanel.Name = "_boxesTypeStackPanel";
            // 
            // _boxesGainStackPanel
            // 
            resources.ApplyResources(_boxesGainStackPanel, "_boxesGainStackPanel");
            _boxesGainStackPanel.BackColor = SystemColors.Control;
            _boxesGainStackPanel.Name = "_boxesGainStackPanel";
            // 
            // _boxesAngleStackPanel
            // 
            resources.ApplyResources(_boxesAngleStackPanel, "_boxesAngleStackPanel");
            _boxesAngleStackPanel.BackColor = SystemColors.Control;
            _boxesAngleStackPanel.Name = "_boxesAngleStackPanel";
            // 
            // _boxesNumberStackPanel
            // 
            resources.ApplyResources(_boxesNumberStackPanel, "_boxesNumberStackPanel");
            _boxesNumberStackPanel.BackColor = SystemColors.Control;
            _boxesNumberStackPanel.Name = "_boxesNumberStackPanel";
            // 
            // _panelGroupSize
            // 
            _panelGroupSize.Controls.Add(_groupSizeLabel);
            _panelGroupSize.Controls.Add(_groupSizeComboBox);
            resources.ApplyResources(_panelGroupSize, "_panelGroupSize");
            _panelGroupSize.Name = "_panelGroupSize";
            // 
            // _groupSizeLabel
            // 
            resources.ApplyResources(_groupSizeLabel, "_groupSizeLabel");
            _groupSizeLabel.Name = "_groupSizeLabel";
            // 
            // _groupSizeComboBox
            // 
            resources.ApplyResources(_groupSizeComboBox, "_groupSizeComboBox");
            _groupSizeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _groupSizeComboBox.FormattingEnabled = true;
            _groupSizeComboBox.Name = "_groupSizeComboBox";
            _groupSizeComboBox.SelectedIndexChanged += _onGroupSizeChanged;
            // 
            // _buttonSetupCopyTo
            // 
            resources.ApplyResources(_buttonCopyTo, "_buttonSetupCopyTo");
            _buttonCopyTo.Name = "_buttonSetupCopyTo";
            _buttonCopyTo.UseVisualStyleBackColor = true;
            _buttonCopyTo.Click += _onCopySetupToOtherInstancesClick;
            // 
            // _panelPinpoints
            // 
            resources.ApplyResources(_panelPinpoints, "_panelPinpoints");
            _panelPinpoints.Name = "_panelPinpoints";
            // 
            // _panelWeight
            // 
            _panelWeight.Controls.Add(_weightTextBox);
            _panelWeight.Controls.Add(_weightCaptionLabel);
            resources.ApplyResources(_panelWeight, "_panelWeight");
            _panelWeight.Name = "_panelWeight";
            // 
            // _weightTextBox
            // 
            resources.ApplyResources(_weightTextBox, "_textBoxWeight");
            _weightTextBox.Name = "_textBoxWeight";
            _weightTextBox.ReadOnly = true;
            _weightTextBox.TabStop = false;
            // 
            // _weightCaptionLabel
            // 
            resources.ApplyResources(_weightCaptionLabel, "_labelWeight");
            _weightCaptionLabel.Name = "_labelWeight";
            // 
            // _panelBoxCount
            // 
            _panelBoxCount.Controls.Add(_boxCountComboBox);
            _panelBoxCount.Controls.Add(_boxCountCaptionLabel);
            _panelBoxCount.Controls.Add(_buttonAutoSplay);
            resources.ApplyResources(_panelBoxCount, "_panelBoxCount");
            _panelBoxCount.Name = "_panelBoxCount";
            // 
            // _boxCountComboBox
            // 
            resources.ApplyResources(_boxCountComboBox, "_comboBoxBoxCount");
            _boxCountComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _boxCountComboBox.FormattingEnabled = true;
            _boxCountComboBox.Name = "_comboBoxBoxCount";
            _boxCountComboBox.SelectedIndexChanged += _onBoxesAmountChanged;
            // 
            // _boxCountCaptionLabel
            // 
            resources.ApplyResources(_boxCountCaptionLabel, "_labelBoxcount");
            _boxCountCaptionLabel.Name = "_labelBoxcount";
            // 
            // _buttonAutoSplay
            // 
            resources.ApplyResources(_buttonAutoSplay, "_buttonAutoSplay");
            _buttonAutoSplay.Name = "_buttonAutoSplay";
            _buttonAutoSplay.UseVisualStyleBackColor = true;
            _buttonAutoSplay.Click += _onAutoSplayClick;
            // 
            // RiggingPanel
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_groupBoxRigging);
            Name = "RiggingPanel";
            _groupBoxRigging.ResumeLayout(false);
            _tableLayoutRigging.ResumeLayout(false);
            _tableLayoutRigging.PerformLayout();
            _panelGroupSize.ResumeLayout(false);
            _panelGroupSize.PerformLayout();
            _panelWeight.ResumeLayout(false);
            _panelWeight.PerformLayout();
            _panelBoxCount.ResumeLayout(false);
            _panelBoxCount.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        #region Field Declarations

        /// <summary>The container.</summary>
        private System.ComponentModel.IContainer components;

        /// <summary>The _group box rigging.</summary>
        private System.Windows.Forms.GroupBox _groupBoxRigging;

        /// <summary>The _panel group size.</summary>
        private System.Windows.Forms.Panel _panelGroupSize;

        /// <summary>The _label group size.</summary>
        private System.Windows.Forms.Label _groupSizeLabel;

        /// <summary>The _combo box group size.</summary>
        private System.Windows.Forms.ComboBox _groupSizeComboBox;

        /// <summary>The _panel box count.</summary>
        private System.Windows.Forms.Panel _panelBoxCount;

        /// <summary>The _button copy to other instances.</summary>
        private System.Windows.Forms.Button _buttonCopyTo;

        /// <summary>The _combo box box count.</summary>
        private System.Windows.Forms.ComboBox _boxCountComboBox;

        /// <summary>The _label box count.</summary>
        private System.Windows.Forms.Label _boxCountCaptionLabel;

        /// <summary>The _button auto splay.</summary>
        private System.Windows.Forms.Button _buttonAutoSplay;

        /// <summary>The rigging.</summary>
        private System.Windows.Forms.TableLayoutPanel _tableLayoutRigging;

        /// <summary>The _label header cabinet.</summary>
        private System.Windows.Forms.Label _labelHeaderCabinet;

        /// <summary>The _label header gain.</summary>
        private System.Windows.Forms.Label _labelHeaderGain;

        /// <summary>The _label header angle.</summary>
        private System.Windows.Forms.Label _labelHeaderAngle;

        /// <summary>The _panel boxes.</summary>
        private System.Windows.Forms.FlowLayoutPanel _boxesTypeStackPanel;

        /// <summary>The _panel boxes gain.</summary>
        private System.Windows.Forms.FlowLayoutPanel _boxesGainStackPanel;

        /// <summary>The _panel boxes angle.</summary>
        private System.Windows.Forms.FlowLayoutPanel _boxesAngleStackPanel;

        /// <summary>The _panel boxes number.</summary>
        private System.Windows.Forms.FlowLayoutPanel _boxesNumberStackPanel;

        /// <summary>The _panel pinpoints.</summary>
        private PinPointPanel _panelPinpoints;

        /// <summary>The _panel weight.</summary>
        private System.Windows.Forms.Panel _panelWeight;

        /// <summary>The _text box weight.</summary>
        private System.Windows.Forms.TextBox _weightTextBox;

        /// <summary>The _label weight.</summary>
        private System.Windows.Forms.Label _weightCaptionLabel;
        #endregion
    }
}
