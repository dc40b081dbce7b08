/*
 * Options dialog that copies application settings from MainForm.Settings2 into grouped controls,
 * lets the user edit them on one of eight pages chosen from a tree, and writes them back on OK.
 * The constructor builds the controls and localises the shared labels. It also plugs in a
 * summation view with its presenter, tags each page panel with a ChangeKind value and opens the
 * calculation page. The Load event then runs LoadFromSettings. Tree selection, SelectSubpage and
 * ShowPanel all find pages by that shared ChangeKind tag. ButtonOkClick checks five limit rules
 * and jumps to the first failing page; only when all pass does it call SaveToSettings and set
 * DialogResult, and the public setters and TriggerOk drive the same controls and path from
 * outside.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Diagnostics;
using System.ComponentModel;

namespace Licensing
{
	/// <summary>
	/// Dialog for editing the application options.
	/// </summary>
	internal sealed class OptionsForm : Form
	{
		/// <summary>
		/// Node of the time-response page, kept so UserModeSelectedIndexChanged can remove it in
		/// simple mode and put it back in expert mode.
		/// </summary>
		private TreeNode timeResponseNode;
		/// <summary>
		/// Created in CreateSummationOptions; its view sits inside panelSoundPressureSummation, and
		/// SaveCalculationParameters asks it to save that view's values.
		/// </summary>
		private SummationOptionsPresenter summationPresenter;
		/// <summary>
		/// Supplies the starting limit frequency and complex-summation flag for the presenter's
		/// cache.
		/// </summary>
		private readonly IValueSource valueSource;
		/// <summary>
		/// Supplies the language list for LoadEnvironment and receives the new language tag in
		/// SaveEnvironment.
		/// </summary>
		private readonly IDisplayable displayable;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TreeView treeViewPanelSelection;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private Charting.EtchedLabel dividerLabel1;
		/// <summary>
		/// Holds the eight page panels; ShowPanel makes only the one whose Tag matches the page
		/// visible.
		/// </summary>
		private System.Windows.Forms.Panel subpanels;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		private System.Windows.Forms.Panel panelMappingScaling;
		private System.Windows.Forms.Panel panelEnvironment;
		private System.Windows.Forms.ComboBox comboBoxUnits;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.ComboBox comboBoxLanguage;
		private System.Windows.Forms.Label label16;
		private Charting.EtchedLabel dividerLabelLanguageAndUnits;
		private Charting.EtchedLabel dividerLabelMappingSettings;
		private System.Windows.Forms.ComboBox comboBoxMappingResolution;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panelCalculationParameters;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.RadioButton radioButtonInputTypeProgram;
		private System.Windows.Forms.RadioButton radioButtonInputTypeMusic;
		private System.Windows.Forms.RadioButton radioButtonInputTypeAES2;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.RadioButton radioButtonAccuracyFast;
		private System.Windows.Forms.RadioButton radioButtonAccuracyHigh;
		private Charting.EtchedLabel dividerLabelCalcAccuracy;
		private Charting.EtchedLabel dividerLabelInputSignalType;
		private System.Windows.Forms.GroupBox groupBoxMappingScaleDirectSPL;
		private System.Windows.Forms.Label label3;
		private Charting.EtchedLabel dividerLabelMappingColors;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox checkBoxColorsInvertedDirectSPL;
		private System.Windows.Forms.NumericUpDown numericUpDownLowerLimitDirectSPL;
		private System.Windows.Forms.NumericUpDown numericUpDownUpperLimitDirectSPL;
		private System.Windows.Forms.CheckBox checkBoxMappingScaleAutoDirectSPL;
		private System.Windows.Forms.GroupBox groupBoxMappingScaleSNRatio;
		private System.Windows.Forms.CheckBox checkBoxColorsInvertedSNRatio;
		private System.Windows.Forms.NumericUpDown numericUpDownLowerLimitSNRatio;
		private System.Windows.Forms.NumericUpDown numericUpDownUpperLimitSNRatio;
		private System.Windows.Forms.CheckBox checkBoxMappingScaleAutoSNRatio;
		private System.Windows.Forms.Panel panelFrequencyResponse;
		private Charting.EtchedLabel dividerLabelFrequencyResponse;
		private System.Windows.Forms.ComboBox comboBoxBarLineChart;
		private System.Windows.Forms.Label labelFrequencyResponseChartType;
		private System.Windows.Forms.CheckBox checkBoxFrequencyResponseScaling;
		private System.Windows.Forms.Panel panelFreqRespScaleLimits;
		private System.Windows.Forms.Label labelFreqRespLowerLimit;
		private System.Windows.Forms.GroupBox groupBoxFrequencyResponseRelative;
		private System.Windows.Forms.NumericUpDown numericUpDownFreqRespRelLower;
		private System.Windows.Forms.NumericUpDown numericUpDownFreqRespRelUpper;
		private System.Windows.Forms.GroupBox groupBoxFrequencyResponseAbsolute;
		private System.Windows.Forms.NumericUpDown numericUpDownFreqRespAbsLower;
		private System.Windows.Forms.NumericUpDown numericUpDownFreqRespAbsUpper;
		private System.Windows.Forms.Label labelFreqRespUpperLimit;
		private System.Windows.Forms.Panel panelLevelLimits;
		private System.Windows.Forms.NumericUpDown numericUpDownLevelsLower;
		private System.Windows.Forms.Label labelLevelsLower;
		private System.Windows.Forms.NumericUpDown numericUpDownLevelsUpper;
		private System.Windows.Forms.Label labelLevelsUpper;
		private System.Windows.Forms.CheckBox checkBoxLevelsScaleAuto;
		private Charting.EtchedLabel dividerLabelLevelView;
		private Charting.EtchedLabel dividerLabelUserMode;
		private System.Windows.Forms.ComboBox comboBoxUserMode;
		private System.Windows.Forms.Label labelUserMode;
		private System.Windows.Forms.Panel panelViewOptions;
		private Charting.EtchedLabel dividerLabelViewOptions;
		private System.Windows.Forms.CheckBox checkBoxShowTopRuler;
		private Charting.EtchedLabel dividerLabelGridAndSnapping;
		private System.Windows.Forms.ComboBox comboBoxGridAppearance;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.CheckBox checkBoxShowSideRuler;
		private Charting.EtchedLabel dividerLabelSideview;
		private System.Windows.Forms.CheckBox checkBoxShowTopOriginIndicator;
		private System.Windows.Forms.CheckBox checkBoxShowSideOriginIndicator;
		private System.Windows.Forms.CheckBox checkBoxShowSideLevelLines;
		private System.Windows.Forms.Label labelGridSize;
		private System.Windows.Forms.RadioButton radioButtonGridSizeManual;
		private System.Windows.Forms.RadioButton radioButtonGridSizeAuto;
		private System.Windows.Forms.NumericUpDown numericUpDownGridSizeManual;
		private System.Windows.Forms.Panel panelGridSuboptions;
		private System.Windows.Forms.Panel panelGridAndSnapping;
		private System.Windows.Forms.Panel panelGridMain;
		private Charting.EtchedLabel dividerLabelSnapping;
		private System.Windows.Forms.ComboBox comboBoxSnappingSphereOfAction;
		private System.Windows.Forms.Label labelSnappingSphere;
		private System.Windows.Forms.CheckBox checkBoxSnapPosAudienceZones;
		private System.Windows.Forms.CheckBox checkBoxSnapPosSoundsources;
		private System.Windows.Forms.CheckBox checkBoxSnapPosSectionPlanes;
		private System.Windows.Forms.CheckBox checkBoxSnapPosReceiver;
		private System.Windows.Forms.CheckBox checkBoxSnapAngleSoundSources;
		private System.Windows.Forms.CheckBox checkBoxSnapAngleReceivers;
		private System.Windows.Forms.CheckBox checkBoxSnapAngleSectionPlanes;
		private System.Windows.Forms.CheckBox checkBoxSnapAngleAudienceZones;
		private System.Windows.Forms.CheckBox checkBoxSoundSourcesIncludeRearwardZones;
		private System.Windows.Forms.Panel panelTimeOfArrival;
		private Charting.EtchedLabel dividerLabelTimeOfArrival;
		private System.Windows.Forms.Panel panelTimeOfArrivalLimits;
		private System.Windows.Forms.NumericUpDown numericUpDownTimeOfArrivalLowerLimit;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown numericUpDownTimeOfArrivalUpperLimit;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.CheckBox checkBoxTimeOfArrivalAuto;
		private System.Windows.Forms.NumericUpDown numericUpDownTimeOfArrivalUpperDelay;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.GroupBox groupBoxOrientationSnapping;
		private System.Windows.Forms.GroupBox groupBoxSnappingPosition;
		private System.Windows.Forms.Panel panelLevelView;
		private System.Windows.Forms.CheckBox checkBoxRiggingDimensions;
		private Charting.EtchedLabel dividerLabelRigging;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.CheckBox checkBoxNonSelectedSources;
		private System.Windows.Forms.CheckBox checkBoxSynchronizeSideviewWithLevelview;
		private System.Windows.Forms.CheckBox checkBoxAreCoverageAreasVisible;
		private System.Windows.Forms.CheckBox enableGainGroupingCheckBox;
		private System.Windows.Forms.ComboBox groupSizeComboBox;
		private System.Windows.Forms.Label groupSizeLabel;
		private Charting.EtchedLabel dividerLaberSoundPressureSummation;
		private System.Windows.Forms.Panel panelSoundPressureSummation;
		private System.Windows.Forms.CheckBox checkBoxDisableSideViewAudienceAreaFrontBackIndicators;
		private Charting.EtchedLabel dividerLabelGainGrouping;

		#region Methods

		#region Constructor

		/// <summary>
		/// The dependencies are stored first because CreateSummationOptions and the later Load
		/// handlers read them.
		/// </summary>
		public OptionsForm(IValueSource source, IProjectSettings projectSettings, IDisplayable display)
		{
			valueSource = source;
			displayable = display;
			new FormStateKeeper(this, true);
			Font = projectSettings.DefaultFont;

			InitializeComponent();

			// These texts are set after InitializeComponent, which first applies the resource
			// texts, so the shared strings replace those for every lower, upper and
			// automatic-scale label.
			buttonCancel.Text = BRASATRA.Focus.Strings.CommonLabelCancel;
			buttonOK.Text = BRASATRA.Focus.Strings.CommonLabelOk;
			label11.Text = BRASATRA.Focus.Strings.CommonLabelLowerLimitDb;
			label14.Text = BRASATRA.Focus.Strings.CommonLabelLowerLimitDb;
			label2.Text = BRASATRA.Focus.Strings.CommonLabelLowerLimitDb;
			label5.Text = BRASATRA.Focus.Strings.CommonLabelLowerLimitDb;
			labelFreqRespLowerLimit.Text = BRASATRA.Focus.Strings.CommonLabelLowerLimitDb;
			labelLevelsLower.Text = BRASATRA.Focus.Strings.CommonLabelLowerLimitDb;
			label12.Text = BRASATRA.Focus.Strings.CommonLabelUpperLimitDb;
			label15.Text = BRASATRA.Focus.Strings.CommonLabelUpperLimitDb;
			label4.Text = BRASATRA.Focus.Strings.CommonLabelUpperLimitDb;
			label9.Text = BRASATRA.Focus.Strings.CommonLabelUpperLimitDb;
			labelFreqRespUpperLimit.Text = BRASATRA.Focus.Strings.CommonLabelUpperLimitDb;
			labelLevelsUpper.Text = BRASATRA.Focus.Strings.CommonLabelUpperLimitDb;
			checkBoxFrequencyResponseScaling.Text = BRASATRA.Focus.Strings.CommonLabelAutomaticScale;
			checkBoxLevelsScaleAuto.Text = BRASATRA.Focus.Strings.CommonLabelAutomaticScale;
			checkBoxMappingScaleAutoDirectSPL.Text = BRASATRA.Focus.Strings.CommonLabelAutomaticScale;
			checkBoxMappingScaleAutoSNRatio.Text = BRASATRA.Focus.Strings.CommonLabelAutomaticScale;
			checkBoxTimeOfArrivalAuto.Text = BRASATRA.Focus.Strings.CommonLabelAutomaticScale;
			// For this one type of project settings the gain-grouping controls are hidden, but
			// LoadViewOptions and SaveViewOptions still load and save their values.
			if (projectSettings is TalnoLiaProductInfo)
			{
				enableGainGroupingCheckBox.Visible = false;
				groupSizeLabel.Visible = false;
				groupSizeComboBox.Visible = false;
				dividerLabelGainGrouping.Visible = false;
			}

			// this creates a disposable GUI. This should really be encapsulated again in the ConfigurationManager to make this
			// class truly disposable.
			CreateSummationOptions();

			// Must run before SelectSubpage: it puts a Tag on every page panel, and ShowPanel
			// converts each panel's Tag to an int.
			InitializeTreeView();
			// Opens on the calculation-parameters page (ChangeKind.Added); the last page that
			// SaveLevelView records is not read here.
			SelectSubpage(ChangeKind.Added);
		}

		/// <summary>
		/// Resolves the summation view from the service container and builds its presenter with a
		/// cache seeded from valueSource's current values. It then adds the view to
		/// panelSoundPressureSummation, so the resolved view must be a Control for the cast to
		/// succeed.
		/// </summary>
		private void CreateSummationOptions()
		{
			s4fgi.SummationView view = (s4fgi.SummationView)ServiceLocator.GetContainer().Resolve(typeof(s4fgi.SummationView));
			summationPresenter = new SummationOptionsPresenter(view, valueSource, new SummationOptionsCache
			{
				SummationValue = valueSource.SoundPressureSummationLimitFrequency,
				SummationEnabled = valueSource.SoundPressureSummationComplexEnabled
			});
			panelSoundPressureSummation.Controls.Add((Control)view);
		}



		#endregion



		#region Frontend API

		/// <summary>
		/// Makes the panel for the given subpage visible on the right hand side of the dialog.
		/// </summary>
		/// <param name="subpage">The panel you want to display.</param>
		public void SelectSubpage(ChangeKind subpage)
		{
			// The panel is shown before the tree is synced, so the page still switches when no
			// node carries that tag, for example the time-response page after simple mode removed
			// its node.
			ShowPanel(subpage);
			TreeNode node = FindNode(treeViewPanelSelection.Nodes, subpage);

			if (node != null)
			{
				// When this raises AfterSelect, TreeViewPanelSelectionAfterSelect calls back here
				// with the same page, which only shows the same panel again.
				treeViewPanelSelection.SelectedNode = node;
			}
		}

		/// <summary>
		/// Index 1 is expert mode and index 0 simple mode, matching UserModeSelectedIndexChanged
		/// and SaveEnvironment; the change event adds or removes the time-response node.
		/// </summary>
		public void SetExpertUserMode()
		{
			comboBoxUserMode.SelectedIndex = 1;
		}

		public void SetUnitSystem(string unitSystem)
		{
			// Only these exact lower-case strings are accepted. "metric" selects index 0, which
			// SaveEnvironment stores as MetricUnits true, and "imperial" selects index 1; anything
			// else throws.
			switch (unitSystem)
			{
				case "metric":
					comboBoxUnits.SelectedIndex = 0;
					break;
				case "imperial":
					comboBoxUnits.SelectedIndex = 1;
					break;
				default:
					throw new Exception("Unknown unit system '" + unitSystem +
										"'. Chose from 'metric' and imperial.");
			}
		}

		public void SetSimpleUserMode()
		{
			comboBoxUserMode.SelectedIndex = 0;
		}

		/// <summary>
		/// Runs the same checks and save as the OK button; when a check fails it shows the error
		/// and leaves DialogResult unchanged.
		/// </summary>
		public void TriggerOk()
		{
			ButtonOkClick(this, new EventArgs());
		}

		public void CloseOptions()
		{
			Close();
		}

		/// <summary>
		/// Like the other setters here, this changes only the control. The value reaches the
		/// settings when OK is pressed, and values set before the Load event are replaced by
		/// LoadFromSettings.
		/// </summary>
		public void SetShowTopRuler(bool value)
		{
			checkBoxShowTopRuler.Checked = value;
		}

		public void SetShowTopOrigin(bool value)
		{
			checkBoxShowTopOriginIndicator.Checked = value;
		}

		public void SetShowSideRuler(bool value)
		{
			checkBoxShowSideRuler.Checked = value;
		}

		public void SetShowSideOrigin(bool value)
		{
			checkBoxShowSideOriginIndicator.Checked = value;
		}

		public void SetShowSideLevelLines(bool value)
		{
			checkBoxShowSideLevelLines.Checked = value;
		}

		public void SetSoundSourcesRearward(bool value)
		{
			checkBoxSoundSourcesIncludeRearwardZones.Checked = value;
		}

		public void SetNonSelectedSources(bool value)
		{
			checkBoxNonSelectedSources.Checked = value;
		}

		public void SetSyncSideviewLevelview(bool value)
		{
			checkBoxSynchronizeSideviewWithLevelview.Checked = value;
		}

		public void SetRiggingDimensions(bool value)
		{
			checkBoxRiggingDimensions.Checked = value;
		}

		public void SetHighAccuracy(bool value)
		{
			// Both buttons are set explicitly so that false selects Fast rather than leaving
			// neither button checked.
			radioButtonAccuracyHigh.Checked = value;
			radioButtonAccuracyFast.Checked = !value;
		}

		public void SetInputSignalType(eaba.SpectrumContext.InputSignalType signalType)
		{
			// Any type other than Program or Music selects the AES2 button, the same fallback that
			// LoadCalculationParameters uses.
			switch (signalType)
			{
				case eaba.SpectrumContext.InputSignalType.Program:
					radioButtonInputTypeProgram.Checked = true;
					break;
				case eaba.SpectrumContext.InputSignalType.Music:
					radioButtonInputTypeMusic.Checked = true;
					break;
				default:
					radioButtonInputTypeAES2.Checked = true;
					break;
			}
		}

		public void SetMappingResolution(int resolution)
		{
			// Enumerable.Range(0, 5) covers 0 to 4, one value per combo entry; SaveMapping stores
			// the index plus one, so 0 is saved as 1 and 4 as 5.
			if (!Enumerable.Range(0, 5).Contains(resolution))
			{
				throw new ArgumentException("Please use a value from 0 ('highest') to 4 ('lowest').");
			}
			comboBoxMappingResolution.SelectedIndex = resolution;
		}

		public void SetCoverageAreasVisible(bool value)
		{
			checkBoxAreCoverageAreasVisible.Checked = value;
		}

		public void SetDisableAudienceFrontBack(bool value)
		{
			checkBoxDisableSideViewAudienceAreaFrontBackIndicators.Checked = value;
		}

		/// <summary>
		/// Forwards to the summation view owned by summationPresenter; the presenter writes the
		/// value out during SaveCalculationParameters.
		/// </summary>
		public void SetModelEnabled(bool value)
		{
			(summationPresenter.GetView() as s4fgi.SummationView).SetComplexSummation(value);
		}

		public void SetModelValue(double value)
		{
			(summationPresenter.GetView() as s4fgi.SummationView).SetLimitFrequency(value);
		}

		/// <summary>
		/// Sets the same check box as SetShowSideOrigin.
		/// </summary>
		public void SetSideOriginVisible(bool value)
		{
			checkBoxShowSideOriginIndicator.Checked = value;
		}

		public void UncheckSnapAudienceZones()
		{
			checkBoxSnapPosAudienceZones.Checked = false;
		}

		public void CheckSnapAudienceZones()
		{
			checkBoxSnapPosAudienceZones.Checked = true;
		}

		public void CheckGainGrouping()
		{
			enableGainGroupingCheckBox.Checked = true;
		}

		public void UncheckGainGrouping()
		{
			enableGainGroupingCheckBox.Checked = false;
		}

		/// <summary>
		/// Reads the control rather than the saved setting, so it also reflects edits not yet
		/// confirmed with OK.
		/// </summary>
		public bool IsGainGroupingEnabled
		{
			get
			{
				return enableGainGroupingCheckBox.Checked;
			}
		}
		#endregion

		#region Document handling

		/// <summary>
		/// Sets the option controls from the current settings.
		/// </summary>
		private void LoadFromSettings()
		{
			// Each Load method writes to the controls. Where a value actually changes, the
			// handlers wired in InitializeComponent enable or disable the dependent limit fields;
			// LoadViewOptions is the one place that refreshes explicitly.
			LoadViewOptions();

			LoadGridAndSnapping();

			LoadEnvironment();

			LoadCalculationParameters();

			LoadMapping();

			LoadTimeOfArrival();

			LoadFrequencyResponse();

			LoadLevelView();
		}

		/// <summary>
		/// Stores the current setting of all option controls in the settings.
		/// </summary>
		private void SaveToSettings()
		{
			SaveViewOptions();

			// SaveGridAndSnapping writes the auto-size flags and returns the manual grid distance.
			// SaveEnvironment runs last because it reads TopView_Grid_AutoSize written here and
			// then stores that distance.
			double gridDistance = SaveGridAndSnapping();

			SaveCalculationParameters();

			SaveMapping();

			SaveTimeOfArrival();

			SaveFrequencyResponse();

			SaveLevelView();

			SaveEnvironment(gridDistance);
		}

		private void SaveEnvironment(double gridDistance)
		{
			// User-mode index 1 means expert, and units index 0 means metric, the reverse of what
			// LoadEnvironment sets.
			MainForm.Settings2.ExpertMode = comboBoxUserMode.SelectedIndex == 1;
			MainForm.Settings2.MetricUnits = comboBoxUnits.SelectedIndex == 0;
			// With a manual grid, both per-view distances become the distance passed through
			// ToImperialLength and rounded to one decimal; with auto size both are reset to 1.
			// Grid_Manual_DistanceMeter keeps the unrounded value in either case.
			if (!MainForm.Settings2.TopView_Grid_AutoSize)
			{
				MainForm.Settings2.TopView_Grid_DistanceInUnit = System.Math.Round(Units2.Units.ToImperialLength(gridDistance), 1);
				MainForm.Settings2.SideView_Grid_DistanceInUnit = System.Math.Round(Units2.Units.ToImperialLength(gridDistance), 1);
			}
			else
			{
				MainForm.Settings2.TopView_Grid_DistanceInUnit = 1;
				MainForm.Settings2.SideView_Grid_DistanceInUnit = 1;
			}
			MainForm.Settings2.Grid_Manual_DistanceMeter = gridDistance;

			// LoadEnvironment clears the list and fills it only with entries from
			// AvailableCultures, so the selected item is a CultureOption.
			var language = ((CultureOption)comboBoxLanguage.SelectedItem).LanguageTag;
			// The tag is saved and the restart prompt shown only when the language actually
			// changed.
			if (MainForm.Settings2.Language != language)
			{
				MainForm.Settings2.Language = language;

				// since the ResourceManager only loads the resources once, we have to restart the application in order to
				// apply the changed language settings :-(
				// reload resources does not work !
				
				displayable.DisplayName = language;

				if (ShowMessage(BRASATRA.Focus.Strings.TextRestartForNewLanguage, MainForm.ProductTitle, s4gi.MessageIconKind.Info, s4gi.MessageButtonsKind.YesNo) == s4gi.MessageResult.Yes)
				{
					var text = string.Empty;
					var args = Environment.GetCommandLineArgs();
					// skip index 0, since its the path to the executable
					for (var i = 1; i < args.Length; i++)
					{
						// "--reset-settings" is dropped and every other argument is wrapped in
						// double quotes followed by a space. For the arguments a b,
						// --reset-settings and x, the new command line is "a b" "x" with a
						// trailing space.
						if (args[i] != "--reset-settings")
						{
							text = text + "\"" + args[i] + "\" ";
						}
					}
					// Application.Exit with CancelEventArgs lets open forms veto the shutdown. The
					// new process starts only when no form cancelled; otherwise the current
					// process keeps running with the new language saved but not yet applied.
					var ce = new CancelEventArgs();
					Application.Exit(ce);

					if (!ce.Cancel)
					{
						Process.Start(Application.ExecutablePath, text);
					}
				}
			}
		}

		private void SaveLevelView()
		{
			MainForm.Settings2.LevelViewScaleAuto = checkBoxLevelsScaleAuto.Checked;
			MainForm.Settings2.LevelViewLowerLimit = (double)numericUpDownLevelsLower.Value;
			MainForm.Settings2.LevelViewUpperLimit = (double)numericUpDownLevelsUpper.Value;

			// LastOptionsSubpage stores the selected node's ChangeKind as an int; nothing is
			// written when no node is selected.
			if (treeViewPanelSelection.SelectedNode != null)
			{
				MainForm.Settings2.LastOptionsSubpage = Convert.ToInt32(treeViewPanelSelection.SelectedNode.Tag.ToString());
			}
		}

		private void SaveFrequencyResponse()
		{
			// Combo index 1 stores lines and index 0 stores bars, the same mapping
			// LoadFrequencyResponse reads back.
			MainForm.Settings2.FrequencyView_ShowLinesInsteadOfBars = comboBoxBarLineChart.SelectedIndex == 1;
			MainForm.Settings2.FrequencyView_AutoScale = checkBoxFrequencyResponseScaling.Checked;

			// make sure that the absolute resp. relative limits are set in the correct order when swapped
			if (numericUpDownFreqRespAbsUpper.Value <= (decimal)MainForm.Settings2.FrequencyView_LowerLimitAbsolute)
			{
				MainForm.Settings2.FrequencyView_LowerLimitAbsolute = (double)numericUpDownFreqRespAbsLower.Value;
				MainForm.Settings2.FrequencyView_UpperLimitAbsolute = (double)numericUpDownFreqRespAbsUpper.Value;
			}
			else
			{
				MainForm.Settings2.FrequencyView_UpperLimitAbsolute = (double)numericUpDownFreqRespAbsUpper.Value;
				MainForm.Settings2.FrequencyView_LowerLimitAbsolute = (double)numericUpDownFreqRespAbsLower.Value;
			}
			// The relative pair follows the same rule, compared against the stored relative lower
			// limit.
			if (numericUpDownFreqRespRelUpper.Value <= (decimal)MainForm.Settings2.FrequencyView_LowerLimitRelative)
			{
				MainForm.Settings2.FrequencyView_LowerLimitRelative = (double)numericUpDownFreqRespRelLower.Value;
				MainForm.Settings2.FrequencyView_UpperLimitRelative = (double)numericUpDownFreqRespRelUpper.Value;
			}
			else
			{
				MainForm.Settings2.FrequencyView_UpperLimitRelative = (double)numericUpDownFreqRespRelUpper.Value;
				MainForm.Settings2.FrequencyView_LowerLimitRelative = (double)numericUpDownFreqRespRelLower.Value;
			}
		}

		private void SaveTimeOfArrival()
		{
			MainForm.Settings2.TimeOfArrivalAutoScale = checkBoxTimeOfArrivalAuto.Checked;
			MainForm.Settings2.TimeOfArrivalLowerLimit = (double)numericUpDownTimeOfArrivalLowerLimit.Value;
			MainForm.Settings2.TimeOfArrivalUpperLimit = (double)numericUpDownTimeOfArrivalUpperLimit.Value;
			MainForm.Settings2.TimeOfArrivalUpperDelay = (double)numericUpDownTimeOfArrivalUpperDelay.Value;
		}

		private void SaveMapping()
		{
			// Combo index 0 to 4 is stored as 1 to 5; LoadMapping subtracts one and clamps the
			// result.
			MainForm.Settings2.MappingSettingsResolution = comboBoxMappingResolution.SelectedIndex + 1;
			MainForm.Settings2.MappingColorSpectrumAutoDirectSPL = checkBoxMappingScaleAutoDirectSPL.Checked;
			MainForm.Settings2.MappingColorSpectrumAutoSNRatio = checkBoxMappingScaleAutoSNRatio.Checked;
			MainForm.Settings2.MappingColorSpectrumInvertedDirectSPL = checkBoxColorsInvertedDirectSPL.Checked;
			MainForm.Settings2.MappingColorSpectrumInvertedSNRatio = checkBoxColorsInvertedSNRatio.Checked;
			// The limits are stored as float; the controls allow -200 to 200.
			MainForm.Settings2.MappingLowerLimitDirectSPL = (float)numericUpDownLowerLimitDirectSPL.Value;
			MainForm.Settings2.MappingLowerLimitSNRatio = (float)numericUpDownLowerLimitSNRatio.Value;
			MainForm.Settings2.MappingUpperLimitDirectSPL = (float)numericUpDownUpperLimitDirectSPL.Value;
			MainForm.Settings2.MappingUpperLimitSNRatio = (float)numericUpDownUpperLimitSNRatio.Value;
		}

		private void SaveCalculationParameters()
		{
			// 0 stands for high accuracy and 1 for fast; the setting is assigned only when it
			// differs from the stored value.
			var value = radioButtonAccuracyHigh.Checked ? 0 : 1;
			if (MainForm.Settings2.CalculationAccuracy != value)
			{
				MainForm.Settings2.CalculationAccuracy = value;
			}

			// Program and Music are stored as their enum values, and any other state stores Aes2.
			if (radioButtonInputTypeProgram.Checked)
			{
				value = (int)eaba.SpectrumContext.InputSignalType.Program;
			}
			else
			{
				value = radioButtonInputTypeMusic.Checked ? (int)eaba.SpectrumContext.InputSignalType.Music : (int)eaba.SpectrumContext.InputSignalType.Aes2;
			}

			if (MainForm.Settings2.CalculationInputSignalType != value)
			{
				MainForm.Settings2.CalculationInputSignalType = value;
			}
			// The presenter saves the summation view's values after the accuracy and signal type.
			summationPresenter.SaveToSettings();
		}

		private double SaveGridAndSnapping()
		{
			// Appearance index 0 stores 0, index 1 stores 1 and any other index stores 4; the side
			// view always copies the top view's value.
			switch (comboBoxGridAppearance.SelectedIndex)
			{
				case 0:
					MainForm.Settings2.ShowGridTop = 0;
					break;
				case 1:
					MainForm.Settings2.ShowGridTop = 1;
					break;
				default:
					MainForm.Settings2.ShowGridTop = 4;
					break;
			}
			MainForm.Settings2.ShowGridSide = MainForm.Settings2.ShowGridTop;

			// Top and side views share the one auto-size choice.
			MainForm.Settings2.SideView_Grid_AutoSize = radioButtonGridSizeAuto.Checked;
			MainForm.Settings2.TopView_Grid_AutoSize = radioButtonGridSizeAuto.Checked;
			// The entered size goes through Units2.Units.ToMetricLength and is returned to
			// SaveToSettings rather than stored here.
			var gridDistance = Units2.Units.ToMetricLength((double)numericUpDownGridSizeManual.Value);

			// Sensitivity index 0 takes the small pixel distance and angle, index 2 the large
			// ones, and any other index, including -1 for no selection, the medium ones. The top
			// view reuses the side view's pixel distance.
			MainForm.Settings2.Snap_Sensitivity = comboBoxSnappingSphereOfAction.SelectedIndex;
			var snapAngle = 0;
			switch (MainForm.Settings2.Snap_Sensitivity)
			{
				case 0:
					MainForm.Settings2.SideView_Snap_DistancePixels = MainForm.Settings2.Snap_Distance_SmallSensitivity;
					snapAngle = MainForm.Settings2.Snap_Angle_SmallSensitivity;
					break;
				case 2:
					MainForm.Settings2.SideView_Snap_DistancePixels = MainForm.Settings2.Snap_Distance_LargeSensitivity;
					snapAngle = MainForm.Settings2.Snap_Angle_LargeSensitivity;
					break;
				default:
					MainForm.Settings2.SideView_Snap_DistancePixels = MainForm.Settings2.Snap_Distance_MediumSensitivity;
					snapAngle = MainForm.Settings2.Snap_Angle_MediumSensitivity;
					break;
			}
			MainForm.Settings2.TopView_Snap_DistancePixels = MainForm.Settings2.SideView_Snap_DistancePixels;

			// Position snapping is stored as 4 or 0, and orientation snapping as the sensitivity's
			// angle or 0. LoadGridAndSnapping reads any value above 0 as checked, so a zero angle
			// for the chosen sensitivity reads back as unchecked.
			MainForm.Settings2.TopView_Snap_SoundSource_Grid = checkBoxSnapPosSoundsources.Checked ? 4 : 0;
			MainForm.Settings2.TopView_Snap_AudienceZone_Grid = checkBoxSnapPosAudienceZones.Checked ? 4 : 0;
			MainForm.Settings2.TopView_Snap_SectionPlane_Grid = checkBoxSnapPosSectionPlanes.Checked ? 4 : 0;
			MainForm.Settings2.TopView_Snap_Receiver_Grid = checkBoxSnapPosReceiver.Checked ? 4 : 0;
			MainForm.Settings2.TopView_Snap_SoundSource_AngleDegrees = checkBoxSnapAngleSoundSources.Checked ? snapAngle : 0;
			MainForm.Settings2.TopView_Snap_AudienceZone_AngleDegrees = checkBoxSnapAngleAudienceZones.Checked ? snapAngle : 0;
			MainForm.Settings2.TopView_Snap_SectionPlane_AngleDegrees = checkBoxSnapAngleSectionPlanes.Checked ? snapAngle : 0;
			MainForm.Settings2.TopView_Snap_Receiver_AngleDegrees = checkBoxSnapAngleReceivers.Checked ? snapAngle : 0;

			return gridDistance;
		}

		private void SaveViewOptions()
		{
			MainForm.Settings2.AreCoverageAreasVisible = checkBoxAreCoverageAreasVisible.Checked;

			// save group cabinet grains checkBox group toggle state
			MainForm.Settings2.GroupCabinetGainsGroupSize = groupSizeComboBox.SelectedIndex + 1;
			MainForm.Settings2.GroupCabinetGainsEnabled = enableGainGroupingCheckBox.Checked;

			MainForm.Settings2.ShowTopRuler = checkBoxShowTopRuler.Checked;
			MainForm.Settings2.ShowSideRuler = checkBoxShowSideRuler.Checked;
			MainForm.Settings2.ShowSideOriginIndicator = checkBoxShowSideOriginIndicator.Checked;
			MainForm.Settings2.ShowTopOriginIndicator = checkBoxShowTopOriginIndicator.Checked;
			MainForm.Settings2.ShowSideLevelLines = checkBoxShowSideLevelLines.Checked;
			MainForm.Settings2.SideView_SoundSourceShowBehind = checkBoxSoundSourcesIncludeRearwardZones.Checked;
			MainForm.Settings2.RiggingShowDimensions = checkBoxRiggingDimensions.Checked;
			MainForm.Settings2.SideView_ShowNonSelectedSources = checkBoxNonSelectedSources.Checked;
			MainForm.Settings2.LevelView_SynchronizeWithLevelView = checkBoxSynchronizeSideviewWithLevelview.Checked;
			MainForm.Settings2.DisableSideViewAudienceAreaFrontBackIndicators = checkBoxDisableSideViewAudienceAreaFrontBackIndicators.Checked;
		}

		private void LoadLevelView()
		{
			checkBoxLevelsScaleAuto.Checked = MainForm.Settings2.LevelViewScaleAuto;
			// Stored limits must lie within the controls' -200 to 200 range, since assigning a
			// NumericUpDown Value outside Minimum to Maximum throws ArgumentOutOfRangeException.
			numericUpDownLevelsLower.Value = (decimal)MainForm.Settings2.LevelViewLowerLimit;
			numericUpDownLevelsUpper.Value = (decimal)MainForm.Settings2.LevelViewUpperLimit;
		}

		private void LoadFrequencyResponse()
		{
			comboBoxBarLineChart.SelectedIndex = MainForm.Settings2.FrequencyView_ShowLinesInsteadOfBars ? 1 : 0;
			checkBoxFrequencyResponseScaling.Checked = MainForm.Settings2.FrequencyView_AutoScale;
			numericUpDownFreqRespAbsLower.Value = (decimal)MainForm.Settings2.FrequencyView_LowerLimitAbsolute;
			numericUpDownFreqRespAbsUpper.Value = (decimal)MainForm.Settings2.FrequencyView_UpperLimitAbsolute;
			numericUpDownFreqRespRelLower.Value = (decimal)MainForm.Settings2.FrequencyView_LowerLimitRelative;
			numericUpDownFreqRespRelUpper.Value = (decimal)MainForm.Settings2.FrequencyView_UpperLimitRelative;
		}

		private void LoadTimeOfArrival()
		{
			checkBoxTimeOfArrivalAuto.Checked = MainForm.Settings2.TimeOfArrivalAutoScale;
			numericUpDownTimeOfArrivalLowerLimit.Value = (decimal)MainForm.Settings2.TimeOfArrivalLowerLimit;
			numericUpDownTimeOfArrivalUpperLimit.Value = (decimal)MainForm.Settings2.TimeOfArrivalUpperLimit;
			// The upper delay is raised to the control's minimum, so a stored value below it loads
			// as that minimum instead of throwing; the maximum is 10000.
			numericUpDownTimeOfArrivalUpperDelay.Value = Math.Max(numericUpDownTimeOfArrivalUpperDelay.Minimum, (decimal)MainForm.Settings2.TimeOfArrivalUpperDelay);
		}

		private void LoadMapping()
		{
			// The stored resolution is 1-based, so it is shifted to an index and clamped to the
			// list. With five items, a stored 7 gives min(4, 6) = 4, and a stored 0 gives max(0,
			// -1) = 0.
			comboBoxMappingResolution.SelectedIndex = Math.Max(0, Math.Min(comboBoxMappingResolution.Items.Count - 1, MainForm.Settings2.MappingSettingsResolution - 1));

			checkBoxMappingScaleAutoDirectSPL.Checked = MainForm.Settings2.MappingColorSpectrumAutoDirectSPL;
			checkBoxMappingScaleAutoSNRatio.Checked = MainForm.Settings2.MappingColorSpectrumAutoSNRatio;

			numericUpDownLowerLimitDirectSPL.Value = (decimal)MainForm.Settings2.MappingLowerLimitDirectSPL;
			numericUpDownLowerLimitSNRatio.Value = (decimal)MainForm.Settings2.MappingLowerLimitSNRatio;
			numericUpDownUpperLimitDirectSPL.Value = (decimal)MainForm.Settings2.MappingUpperLimitDirectSPL;
			numericUpDownUpperLimitSNRatio.Value = (decimal)MainForm.Settings2.MappingUpperLimitSNRatio;

			checkBoxColorsInvertedDirectSPL.Checked = MainForm.Settings2.MappingColorSpectrumInvertedDirectSPL;
			checkBoxColorsInvertedSNRatio.Checked = MainForm.Settings2.MappingColorSpectrumInvertedSNRatio;
		}

		private void LoadCalculationParameters()
		{
			// Only 0 selects high accuracy; every other stored value selects fast.
			if (MainForm.Settings2.CalculationAccuracy == 0)
			{
				radioButtonAccuracyHigh.Checked = true;
			}
			else
			{
				radioButtonAccuracyFast.Checked = true;
			}

			switch (MainForm.Settings2.CalculationInputSignalType)
			{
				case (int)eaba.SpectrumContext.InputSignalType.Program:
					radioButtonInputTypeProgram.Checked = true;
					break;
				case (int)eaba.SpectrumContext.InputSignalType.Music:
					radioButtonInputTypeMusic.Checked = true;
					break;
				default:
					radioButtonInputTypeAES2.Checked = true;
					break;
			}
		}

		private void LoadEnvironment()
		{
			comboBoxUserMode.SelectedIndex = MainForm.Settings2.ExpertMode ? 1 : 0;

			// AvailableCultures must yield at least one entry, because cultures[selectedIndex] is
			// read below even when no tag matches.
			var cultures = displayable.AvailableCultures.ToArray();
			comboBoxLanguage.BeginUpdate();
			// The placeholder item from InitializeComponent is cleared; BeginUpdate and EndUpdate
			// hold off redrawing while the list fills.
			comboBoxLanguage.Items.Clear();
			var selectedIndex = 0;

			for (var i = 0; i < cultures.Count(); i++)
			{
				// If several cultures share the stored tag, the last one wins; if none match, the
				// first culture stays selected.
				if (cultures[i].LanguageTag == MainForm.Settings2.Language)
				{
					selectedIndex = i;
				}
				comboBoxLanguage.Items.Add(cultures[i]);
			}
			comboBoxLanguage.SelectedIndex = selectedIndex;
			comboBoxLanguage.EndUpdate();

			// When the stored language matched nothing, the setting is rewritten to the first
			// culture's tag at once, before OK is pressed.
			if (MainForm.Settings2.Language != cultures[selectedIndex].LanguageTag)
			{
				MainForm.Settings2.Language = cultures[selectedIndex].LanguageTag;
			}

			comboBoxUnits.SelectedIndex = MainForm.Settings2.MetricUnits ? 0 : 1;
		}

		private void LoadGridAndSnapping()
		{
			// The manual-size label gets the current length suffix inserted into its format
			// string.
			radioButtonGridSizeManual.Text = string.Format(BRASATRA.Focus.Strings.LabelGridSizeManual, Units2.Units.LengthSuffix);
			radioButtonGridSizeAuto.Checked = MainForm.Settings2.TopView_Grid_AutoSize;
			radioButtonGridSizeManual.Checked = !MainForm.Settings2.TopView_Grid_AutoSize;
			var gridDistance = Units2.Units.ToImperialLength((double)MainForm.Settings2.Grid_Manual_DistanceMeter);
			// The converted distance is rounded to two places and raised to at least 0.1, the
			// control's minimum, so the assignment stays in range. For example, 0.04 is lifted to
			// 0.1, while 2.346 becomes 2.35.
			numericUpDownGridSizeManual.Value = (decimal)Math.Max(0.1, Math.Round(gridDistance, 2));

			// Mirrors SaveGridAndSnapping: 0 and 1 keep their index, and any other value, such as
			// 4, selects index 2.
			switch (MainForm.Settings2.ShowGridTop)
			{
				case 0:
					comboBoxGridAppearance.SelectedIndex = 0;
					break;
				case 1:
					comboBoxGridAppearance.SelectedIndex = 1;
					break;
				default:
					comboBoxGridAppearance.SelectedIndex = 2;
					break;
			}

			// The stored sensitivity is clamped into the combo's item range; with three items, 5
			// becomes 2 and -1 becomes 0.
			comboBoxSnappingSphereOfAction.SelectedIndex = Math.Max(0, Math.Min(comboBoxSnappingSphereOfAction.Items.Count - 1, MainForm.Settings2.Snap_Sensitivity));
			checkBoxSnapPosSoundsources.Checked = MainForm.Settings2.TopView_Snap_SoundSource_Grid > 0;
			checkBoxSnapPosAudienceZones.Checked = MainForm.Settings2.TopView_Snap_AudienceZone_Grid > 0;
			checkBoxSnapPosSectionPlanes.Checked = MainForm.Settings2.TopView_Snap_SectionPlane_Grid > 0;
			checkBoxSnapPosReceiver.Checked = MainForm.Settings2.TopView_Snap_Receiver_Grid > 0;
			checkBoxSnapAngleSoundSources.Checked = MainForm.Settings2.TopView_Snap_SoundSource_AngleDegrees > 0;
			checkBoxSnapAngleAudienceZones.Checked = MainForm.Settings2.TopView_Snap_AudienceZone_AngleDegrees > 0;
			checkBoxSnapAngleSectionPlanes.Checked = MainForm.Settings2.TopView_Snap_SectionPlane_AngleDegrees > 0;
			checkBoxSnapAngleReceivers.Checked = MainForm.Settings2.TopView_Snap_Receiver_AngleDegrees > 0;
		}

		private void LoadViewOptions()
		{
			checkBoxShowTopRuler.Checked = MainForm.Settings2.ShowTopRuler;
			checkBoxShowSideRuler.Checked = MainForm.Settings2.ShowSideRuler;
			checkBoxShowSideLevelLines.Checked = MainForm.Settings2.ShowSideLevelLines;
			checkBoxShowTopOriginIndicator.Checked = MainForm.Settings2.ShowTopOriginIndicator;
			checkBoxShowSideOriginIndicator.Checked = MainForm.Settings2.ShowSideOriginIndicator;
			checkBoxSoundSourcesIncludeRearwardZones.Checked = MainForm.Settings2.SideView_SoundSourceShowBehind;
			checkBoxRiggingDimensions.Checked = MainForm.Settings2.RiggingShowDimensions;
			checkBoxNonSelectedSources.Checked = MainForm.Settings2.SideView_ShowNonSelectedSources;
			checkBoxSynchronizeSideviewWithLevelview.Checked = MainForm.Settings2.LevelView_SynchronizeWithLevelView;
			checkBoxAreCoverageAreasVisible.Checked = MainForm.Settings2.AreCoverageAreasVisible;
			enableGainGroupingCheckBox.Checked = MainForm.Settings2.GroupCabinetGainsEnabled;
			// A stored size of 1 to 4 becomes index 0 to 3; a stored 0 gives -1, which means no
			// selection.
			groupSizeComboBox.SelectedIndex = MainForm.Settings2.GroupCabinetGainsGroupSize - 1;
			checkBoxDisableSideViewAudienceAreaFrontBackIndicators.Checked = MainForm.Settings2.DisableSideViewAudienceAreaFrontBackIndicators;
			// Called directly because CheckedChanged fires only when the value changes; loading an
			// unchanged state would otherwise leave groupSizeComboBox.Enabled out of step.
			UpdateGroupSizeEnabled();
		}

		private static s4gi.MessageResult ShowMessage(string message, string caption, s4gi.MessageIconKind icon, s4gi.MessageButtonsKind buttons)
		{
			// Each message creates a new dialog through the service locator, and the button the
			// user chose is returned to the caller.
			var dialog = ServiceLocator.GetCurrent().Create<s4gi.MessageBoxDialogBase>();
			dialog.Text = message;
			dialog.Caption = caption;
			dialog.Icon = icon;
			dialog.Buttons = buttons;
			return dialog.Show();
		}

		#endregion

		#region Tree View Management

		private void InitializeTreeView()
		{
			// Removes the node loaded from resources before the eight page nodes are added.
			treeViewPanelSelection.Nodes.Clear();
			var texts = new[]
			{
				BRASATRA.Focus.Strings.OptionsView,
				BRASATRA.Focus.Strings.OptionsGridAndSnapping,
				BRASATRA.Focus.Strings.OptionsCalculationParameters,
				BRASATRA.Focus.Strings.OptionsMappingColors,
				BRASATRA.Focus.Strings.OptionsLevelView,
				BRASATRA.Focus.Strings.OptionsFrequencyResponse,
				BRASATRA.Focus.Strings.OptionsTimeResponse,
				BRASATRA.Focus.Strings.OptionsEnvironment
			};

			// Entry i here is the page id for texts[i]: Rotated view, Renamed grid and snapping,
			// Added calculation, Moved mapping, Resized level view, Shown frequency response,
			// Hidden time response, Removed environment.
			ChangeKind[] subpages =
			{
				ChangeKind.Rotated,
				ChangeKind.Renamed,
				ChangeKind.Added,
				ChangeKind.Moved,
				ChangeKind.Resized,
				ChangeKind.Shown,
				ChangeKind.Hidden,
				ChangeKind.Removed
			};

			// Replaces the string tags set in InitializeComponent with ints, and gives a tag to
			// panels that had none. Both forms are read through ToString and Convert.ToInt32.
			panelEnvironment.Tag = (int)ChangeKind.Removed;
			panelCalculationParameters.Tag = (int)ChangeKind.Added;
			panelLevelView.Tag = (int)ChangeKind.Resized;
			panelFrequencyResponse.Tag = (int)ChangeKind.Shown;
			panelMappingScaling.Tag = (int)ChangeKind.Moved;
			panelViewOptions.Tag = (int)ChangeKind.Rotated;
			panelGridAndSnapping.Tag = (int)ChangeKind.Renamed;
			panelTimeOfArrival.Tag = (int)ChangeKind.Hidden;
			for (var i = 0; i < texts.Length; i++)
			{
				var node = new TreeNode(texts[i])
				{
					Tag = (int)subpages[i]
				};
				// The Hidden node is kept in timeResponseNode so the user-mode switch can move it.
				if (subpages[i] == ChangeKind.Hidden)
				{
					timeResponseNode = node;
				}
				treeViewPanelSelection.Nodes.Add(node);
			}
		}

		private void ShowPanel(ChangeKind subpage)
		{
			// Every Panel child of subpanels needs a Tag, since Tag.ToString() is called on each;
			// the panel whose tag equals the page is shown and all others are hidden.
			foreach (var current in subpanels.Controls.OfType<Panel>())
			{
				current.Visible = Convert.ToInt32(current.Tag.ToString()) == (int)subpage;
			}
		}

		private static TreeNode FindNode(TreeNodeCollection nodes, ChangeKind subpage)
		{
			// Depth-first search through each node and its children; nodes without a Tag are
			// skipped, and the first match is returned, or null if there is none.
			foreach (TreeNode node in nodes)
			{
				if ((node.Tag != null) && Convert.ToInt32(node.Tag.ToString()) == (int)subpage)
				{
					return node;
				}
				var treeNode = FindNode(node.Nodes, subpage);
				if (treeNode != null)
				{
					return treeNode;
				}
			}
			return null;
		}

		#endregion

		#region Event handling

		private void ButtonOkClick(object sender, EventArgs e)
		{
			// The checks run in a fixed order and stop at the first failure, which switches to
			// that page and shows its error; DialogResult stays unset, so the dialog remains open.
			if (IsMappingInvalid())
			{
				SelectSubpage(ChangeKind.Moved);
				ShowError(BRASATRA.Focus.Strings.ErrorMappingLimitsUpperSmallerLower);
				return;
			}

			if (IsFrequencyResponseInvalid())
			{
				SelectSubpage(ChangeKind.Shown);
				ShowError(BRASATRA.Focus.Strings.ErrorFrequencyResponseLimitsUpperSmallerLower);
				return;
			}

			if (IsGridSizeInvalid())
			{
				SelectSubpage(ChangeKind.Renamed);
				ShowError(BRASATRA.Focus.Strings.ErrorGridSizeIsZero);
				return;
			}

			if (IsLevelViewInvalid())
			{
				SelectSubpage(ChangeKind.Resized);
				ShowError(BRASATRA.Focus.Strings.ErrorLevelViewLimitsUpperSmallerLower);
				return;
			}

			if (IsTimeOfArrivalInvalid())
			{
				SelectSubpage(ChangeKind.Hidden);
				ShowError(BRASATRA.Focus.Strings.ErrorTimeOfArrivalLimitsUpperSmallerLower);
				return;
			}

			// Saving happens only after every check passes; setting DialogResult to OK then closes
			// the dialog when it is shown modally.
			SaveToSettings();
			DialogResult = DialogResult.OK;
		}

		private static void ShowError(string message)
		{
			ShowMessage(message, MainForm.ProductTitle, s4gi.MessageIconKind.Critical, s4gi.MessageButtonsKind.Ok);
		}

		private bool IsTimeOfArrivalInvalid()
		{
			// Equal limits count as invalid, for example 20 and 20; with automatic scale on, the
			// limits are not checked.
			return (numericUpDownTimeOfArrivalLowerLimit.Value >= numericUpDownTimeOfArrivalUpperLimit.Value) && !checkBoxTimeOfArrivalAuto.Checked;
		}

		private bool IsLevelViewInvalid()
		{
			return (numericUpDownLevelsLower.Value >= numericUpDownLevelsUpper.Value) && !checkBoxLevelsScaleAuto.Checked;
		}

		private bool IsGridSizeInvalid()
		{
			// Checked only in manual mode; with auto size the field is ignored.
			return radioButtonGridSizeManual.Checked && (numericUpDownGridSizeManual.Value <= decimal.Zero);
		}

		private bool IsFrequencyResponseInvalid()
		{
			// With automatic scale off, a failing relative pair or a failing absolute pair is each
			// enough to reject.
			return !checkBoxFrequencyResponseScaling.Checked && ((numericUpDownFreqRespRelLower.Value >= numericUpDownFreqRespRelUpper.Value) || (numericUpDownFreqRespAbsLower.Value >= numericUpDownFreqRespAbsUpper.Value));
		}

		private bool IsMappingInvalid()
		{
			// Each of the two mapping pairs is checked only while its own automatic-scale box is
			// off.
			return ((numericUpDownLowerLimitDirectSPL.Value >= numericUpDownUpperLimitDirectSPL.Value) && !checkBoxMappingScaleAutoDirectSPL.Checked) || ((numericUpDownLowerLimitSNRatio.Value >= numericUpDownUpperLimitSNRatio.Value) && !checkBoxMappingScaleAutoSNRatio.Checked);
		}

		private void FormOptionsLoad(object sender, EventArgs e)
		{
			// Controls are filled at Load, after the constructor, so values from the public
			// setters called earlier are replaced.
			LoadFromSettings();
		}

		private void TreeViewPanelSelectionAfterSelect(object sender, TreeViewEventArgs e)
		{
			SelectSubpage((ChangeKind)Convert.ToInt32(e.Node.Tag.ToString()));
		}

		private void MappingScaleAutoCheckedChanged(object sender, EventArgs e)
		{
			// One handler serves both automatic-scale boxes; the sender decides which pair of
			// limit fields is enabled.
			if (checkBoxMappingScaleAutoDirectSPL.Equals(sender))
			{
				numericUpDownLowerLimitDirectSPL.Enabled = !checkBoxMappingScaleAutoDirectSPL.Checked;
				numericUpDownUpperLimitDirectSPL.Enabled = !checkBoxMappingScaleAutoDirectSPL.Checked;
				return;
			}

			if (checkBoxMappingScaleAutoSNRatio.Equals(sender))
			{
				numericUpDownLowerLimitSNRatio.Enabled = !checkBoxMappingScaleAutoSNRatio.Checked;
				numericUpDownUpperLimitSNRatio.Enabled = !checkBoxMappingScaleAutoSNRatio.Checked;
			}
		}

		private void FrequencyResponseScalingCheckedChanged(object sender, EventArgs e)
		{
			panelFreqRespScaleLimits.Enabled = !checkBoxFrequencyResponseScaling.Checked;
		}

		private void LevelsScaleAutoCheckedChanged(object sender, EventArgs e)
		{
			panelLevelLimits.Enabled = !checkBoxLevelsScaleAuto.Checked;
		}

		private void GridSizeCheckedChanged(object sender, EventArgs e)
		{
			numericUpDownGridSizeManual.Enabled = radioButtonGridSizeManual.Checked;
		}

		private void GridAppearanceSelectedIndexChanged(object sender, EventArgs e)
		{
			// Index 0 disables the whole sub-options panel, both grid size and snapping; indices 1
			// and 2 enable it.
			panelGridSuboptions.Enabled = comboBoxGridAppearance.SelectedIndex > 0;
		}

		private void TimeOfArrivalAutoCheckedChanged(object sender, EventArgs e)
		{
			panelTimeOfArrivalLimits.Enabled = !checkBoxTimeOfArrivalAuto.Checked;
		}

		private void UserModeSelectedIndexChanged(object sender, EventArgs e)
		{
			// Expert mode inserts the time-response node just before the last node, the
			// environment page. With seven nodes present it goes to index 6, which restores the
			// order built in InitializeTreeView; the signal-to-noise mapping group is shown as
			// well.
			if (comboBoxUserMode.SelectedIndex == 1)
			{
				if (!treeViewPanelSelection.Nodes.Contains(timeResponseNode))
				{
					treeViewPanelSelection.Nodes.Insert(treeViewPanelSelection.Nodes.Count - 1, timeResponseNode);
				}
				groupBoxMappingScaleSNRatio.Visible = true;
				return;
			}
			else
			{
				// Simple mode removes the node and hides the signal-to-noise mapping group. The
				// time-of-arrival values are still checked and saved on OK.
				if (treeViewPanelSelection.Nodes.Contains(timeResponseNode))
				{
					treeViewPanelSelection.Nodes.Remove(timeResponseNode);
				}
				groupBoxMappingScaleSNRatio.Visible = false;
			}
		}

		private void EnableGainGroupingCheckedChanged(object sender, EventArgs e)
		{
			UpdateGroupSizeEnabled();
		}

		private void UpdateGroupSizeEnabled()
		{
			if (enableGainGroupingCheckBox.Checked)
			{
				groupSizeComboBox.Enabled = true;
			}
			else
			{
				groupSizeComboBox.Enabled = false;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The designer container is released only when disposing managed resources; Form's own
			// Dispose then runs in both cases.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm));
			this.treeViewPanelSelection = new System.Windows.Forms.TreeView();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.dividerLabel1 = new Charting.EtchedLabel();
			this.subpanels = new System.Windows.Forms.Panel();
			this.panelEnvironment = new System.Windows.Forms.Panel();
			this.groupSizeComboBox = new System.Windows.Forms.ComboBox();
			this.groupSizeLabel = new System.Windows.Forms.Label();
			this.enableGainGroupingCheckBox = new System.Windows.Forms.CheckBox();
			this.comboBoxUserMode = new System.Windows.Forms.ComboBox();
			this.labelUserMode = new System.Windows.Forms.Label();
			this.dividerLabelGainGrouping = new Charting.EtchedLabel();
			this.dividerLabelUserMode = new Charting.EtchedLabel();
			this.comboBoxUnits = new System.Windows.Forms.ComboBox();
			this.label17 = new System.Windows.Forms.Label();
			this.comboBoxLanguage = new System.Windows.Forms.ComboBox();
			this.label16 = new System.Windows.Forms.Label();
			this.dividerLabelLanguageAndUnits = new Charting.EtchedLabel();
			this.panelCalculationParameters = new System.Windows.Forms.Panel();
			this.panelSoundPressureSummation = new System.Windows.Forms.Panel();
			this.dividerLaberSoundPressureSummation = new Charting.EtchedLabel();
			this.dividerLabelMappingSettings = new Charting.EtchedLabel();
			this.dividerLabelCalcAccuracy = new Charting.EtchedLabel();
			this.dividerLabelInputSignalType = new Charting.EtchedLabel();
			this.label1 = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.radioButtonInputTypeProgram = new System.Windows.Forms.RadioButton();
			this.radioButtonInputTypeMusic = new System.Windows.Forms.RadioButton();
			this.radioButtonInputTypeAES2 = new System.Windows.Forms.RadioButton();
			this.comboBoxMappingResolution = new System.Windows.Forms.ComboBox();
			this.panel4 = new System.Windows.Forms.Panel();
			this.radioButtonAccuracyFast = new System.Windows.Forms.RadioButton();
			this.radioButtonAccuracyHigh = new System.Windows.Forms.RadioButton();
			this.panelGridAndSnapping = new System.Windows.Forms.Panel();
			this.panelGridSuboptions = new System.Windows.Forms.Panel();
			this.groupBoxOrientationSnapping = new System.Windows.Forms.GroupBox();
			this.checkBoxSnapAngleAudienceZones = new System.Windows.Forms.CheckBox();
			this.checkBoxSnapAngleSoundSources = new System.Windows.Forms.CheckBox();
			this.checkBoxSnapAngleReceivers = new System.Windows.Forms.CheckBox();
			this.checkBoxSnapAngleSectionPlanes = new System.Windows.Forms.CheckBox();
			this.groupBoxSnappingPosition = new System.Windows.Forms.GroupBox();
			this.checkBoxSnapPosSoundsources = new System.Windows.Forms.CheckBox();
			this.checkBoxSnapPosAudienceZones = new System.Windows.Forms.CheckBox();
			this.checkBoxSnapPosSectionPlanes = new System.Windows.Forms.CheckBox();
			this.checkBoxSnapPosReceiver = new System.Windows.Forms.CheckBox();
			this.comboBoxSnappingSphereOfAction = new System.Windows.Forms.ComboBox();
			this.labelSnappingSphere = new System.Windows.Forms.Label();
			this.dividerLabelSnapping = new Charting.EtchedLabel();
			this.labelGridSize = new System.Windows.Forms.Label();
			this.numericUpDownGridSizeManual = new System.Windows.Forms.NumericUpDown();
			this.radioButtonGridSizeAuto = new System.Windows.Forms.RadioButton();
			this.radioButtonGridSizeManual = new System.Windows.Forms.RadioButton();
			this.panelGridMain = new System.Windows.Forms.Panel();
			this.dividerLabelGridAndSnapping = new Charting.EtchedLabel();
			this.label7 = new System.Windows.Forms.Label();
			this.comboBoxGridAppearance = new System.Windows.Forms.ComboBox();
			this.panelMappingScaling = new System.Windows.Forms.Panel();
			this.groupBoxMappingScaleSNRatio = new System.Windows.Forms.GroupBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.checkBoxColorsInvertedSNRatio = new System.Windows.Forms.CheckBox();
			this.numericUpDownLowerLimitSNRatio = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownUpperLimitSNRatio = new System.Windows.Forms.NumericUpDown();
			this.checkBoxMappingScaleAutoSNRatio = new System.Windows.Forms.CheckBox();
			this.groupBoxMappingScaleDirectSPL = new System.Windows.Forms.GroupBox();
			this.checkBoxColorsInvertedDirectSPL = new System.Windows.Forms.CheckBox();
			this.label6 = new System.Windows.Forms.Label();
			this.numericUpDownLowerLimitDirectSPL = new System.Windows.Forms.NumericUpDown();
			this.label5 = new System.Windows.Forms.Label();
			this.numericUpDownUpperLimitDirectSPL = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.checkBoxMappingScaleAutoDirectSPL = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.dividerLabelMappingColors = new Charting.EtchedLabel();
			this.panelLevelView = new System.Windows.Forms.Panel();
			this.panelLevelLimits = new System.Windows.Forms.Panel();
			this.numericUpDownLevelsLower = new System.Windows.Forms.NumericUpDown();
			this.labelLevelsLower = new System.Windows.Forms.Label();
			this.numericUpDownLevelsUpper = new System.Windows.Forms.NumericUpDown();
			this.labelLevelsUpper = new System.Windows.Forms.Label();
			this.dividerLabelLevelView = new Charting.EtchedLabel();
			this.checkBoxLevelsScaleAuto = new System.Windows.Forms.CheckBox();
			this.panelFrequencyResponse = new System.Windows.Forms.Panel();
			this.panelFreqRespScaleLimits = new System.Windows.Forms.Panel();
			this.groupBoxFrequencyResponseRelative = new System.Windows.Forms.GroupBox();
			this.label14 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.numericUpDownFreqRespRelLower = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownFreqRespRelUpper = new System.Windows.Forms.NumericUpDown();
			this.groupBoxFrequencyResponseAbsolute = new System.Windows.Forms.GroupBox();
			this.labelFreqRespLowerLimit = new System.Windows.Forms.Label();
			this.numericUpDownFreqRespAbsLower = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownFreqRespAbsUpper = new System.Windows.Forms.NumericUpDown();
			this.labelFreqRespUpperLimit = new System.Windows.Forms.Label();
			this.checkBoxFrequencyResponseScaling = new System.Windows.Forms.CheckBox();
			this.comboBoxBarLineChart = new System.Windows.Forms.ComboBox();
			this.labelFrequencyResponseChartType = new System.Windows.Forms.Label();
			this.dividerLabelFrequencyResponse = new Charting.EtchedLabel();
			this.panelTimeOfArrival = new System.Windows.Forms.Panel();
			this.dividerLabelTimeOfArrival = new Charting.EtchedLabel();
			this.panelTimeOfArrivalLimits = new System.Windows.Forms.Panel();
			this.numericUpDownTimeOfArrivalUpperDelay = new System.Windows.Forms.NumericUpDown();
			this.label10 = new System.Windows.Forms.Label();
			this.numericUpDownTimeOfArrivalLowerLimit = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.numericUpDownTimeOfArrivalUpperLimit = new System.Windows.Forms.NumericUpDown();
			this.label9 = new System.Windows.Forms.Label();
			this.checkBoxTimeOfArrivalAuto = new System.Windows.Forms.CheckBox();
			this.panelViewOptions = new System.Windows.Forms.Panel();
			this.checkBoxNonSelectedSources = new System.Windows.Forms.CheckBox();
			this.checkBoxRiggingDimensions = new System.Windows.Forms.CheckBox();
			this.dividerLabelRigging = new Charting.EtchedLabel();
			this.checkBoxSoundSourcesIncludeRearwardZones = new System.Windows.Forms.CheckBox();
			this.checkBoxShowSideLevelLines = new System.Windows.Forms.CheckBox();
			this.checkBoxShowSideOriginIndicator = new System.Windows.Forms.CheckBox();
			this.checkBoxShowTopOriginIndicator = new System.Windows.Forms.CheckBox();
			this.checkBoxShowSideRuler = new System.Windows.Forms.CheckBox();
			this.checkBoxSynchronizeSideviewWithLevelview = new System.Windows.Forms.CheckBox();
			this.checkBoxAreCoverageAreasVisible = new System.Windows.Forms.CheckBox();
			this.dividerLabelSideview = new Charting.EtchedLabel();
			this.checkBoxShowTopRuler = new System.Windows.Forms.CheckBox();
			this.dividerLabelViewOptions = new Charting.EtchedLabel();
			this.checkBoxDisableSideViewAudienceAreaFrontBackIndicators = new System.Windows.Forms.CheckBox();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.subpanels.SuspendLayout();
			this.panelEnvironment.SuspendLayout();
			this.panelCalculationParameters.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panelGridAndSnapping.SuspendLayout();
			this.panelGridSuboptions.SuspendLayout();
			this.groupBoxOrientationSnapping.SuspendLayout();
			this.groupBoxSnappingPosition.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownGridSizeManual)).BeginInit();
			this.panelGridMain.SuspendLayout();
			this.panelMappingScaling.SuspendLayout();
			this.groupBoxMappingScaleSNRatio.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLowerLimitSNRatio)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownUpperLimitSNRatio)).BeginInit();
			this.groupBoxMappingScaleDirectSPL.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLowerLimitDirectSPL)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownUpperLimitDirectSPL)).BeginInit();
			this.panelLevelView.SuspendLayout();
			this.panelLevelLimits.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLevelsLower)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLevelsUpper)).BeginInit();
			this.panelFrequencyResponse.SuspendLayout();
			this.panelFreqRespScaleLimits.SuspendLayout();
			this.groupBoxFrequencyResponseRelative.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownFreqRespRelLower)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownFreqRespRelUpper)).BeginInit();
			this.groupBoxFrequencyResponseAbsolute.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownFreqRespAbsLower)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownFreqRespAbsUpper)).BeginInit();
			this.panelTimeOfArrival.SuspendLayout();
			this.panelTimeOfArrivalLimits.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeOfArrivalUpperDelay)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeOfArrivalLowerLimit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeOfArrivalUpperLimit)).BeginInit();
			this.panelViewOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeViewPanelSelection
			// 
			this.treeViewPanelSelection.FullRowSelect = true;
			this.treeViewPanelSelection.HideSelection = false;
			componentResourceManager.ApplyResources(this.treeViewPanelSelection, "treeViewPanelSelection");
			this.treeViewPanelSelection.Name = "treeViewPanelSelection";
			this.treeViewPanelSelection.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(componentResourceManager.GetObject("treeViewPanelSelection.Nodes")))});
			this.treeViewPanelSelection.ShowRootLines = false;
			this.treeViewPanelSelection.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeViewPanelSelectionAfterSelect);
			// 
			// buttonOK
			// 
			componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.ButtonOkClick);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// dividerLabel1
			// 
			this.dividerLabel1.AutoSize = false;
			this.dividerLabel1.LineLengthRatio = 0;
			this.dividerLabel1.Bordered = System.Windows.Forms.Border3DStyle.Etched;
			componentResourceManager.ApplyResources(this.dividerLabel1, "dividerLabel1");
			this.dividerLabel1.Name = "dividerLabel1";
			// 
			// subpanels
			// 
			this.subpanels.Controls.Add(this.panelEnvironment);
			this.subpanels.Controls.Add(this.panelCalculationParameters);
			this.subpanels.Controls.Add(this.panelGridAndSnapping);
			this.subpanels.Controls.Add(this.panelMappingScaling);
			this.subpanels.Controls.Add(this.panelLevelView);
			this.subpanels.Controls.Add(this.panelFrequencyResponse);
			this.subpanels.Controls.Add(this.panelTimeOfArrival);
			this.subpanels.Controls.Add(this.panelViewOptions);
			componentResourceManager.ApplyResources(this.subpanels, "subpanels");
			this.subpanels.Name = "subpanels";
			// 
			// panelEnvironment
			// 
			this.panelEnvironment.Controls.Add(this.groupSizeComboBox);
			this.panelEnvironment.Controls.Add(this.groupSizeLabel);
			this.panelEnvironment.Controls.Add(this.enableGainGroupingCheckBox);
			this.panelEnvironment.Controls.Add(this.comboBoxUserMode);
			this.panelEnvironment.Controls.Add(this.labelUserMode);
			this.panelEnvironment.Controls.Add(this.dividerLabelGainGrouping);
			this.panelEnvironment.Controls.Add(this.dividerLabelUserMode);
			this.panelEnvironment.Controls.Add(this.comboBoxUnits);
			this.panelEnvironment.Controls.Add(this.label17);
			this.panelEnvironment.Controls.Add(this.comboBoxLanguage);
			this.panelEnvironment.Controls.Add(this.label16);
			this.panelEnvironment.Controls.Add(this.dividerLabelLanguageAndUnits);
			componentResourceManager.ApplyResources(this.panelEnvironment, "panelEnvironment");
			this.panelEnvironment.Name = "panelEnvironment";
			this.panelEnvironment.Tag = "2";
			// 
			// groupSizeComboBox
			// 
			this.groupSizeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.groupSizeComboBox.FormattingEnabled = true;
			this.groupSizeComboBox.Items.AddRange(new object[] {
            componentResourceManager.GetString("groupSizeComboBox.Items"),
            componentResourceManager.GetString("groupSizeComboBox.Items1"),
            componentResourceManager.GetString("groupSizeComboBox.Items2"),
            componentResourceManager.GetString("groupSizeComboBox.Items3")});
			componentResourceManager.ApplyResources(this.groupSizeComboBox, "groupSizeComboBox");
			this.groupSizeComboBox.Name = "groupSizeComboBox";
			// 
			// groupSizeLabel
			// 
			componentResourceManager.ApplyResources(this.groupSizeLabel, "groupSizeLabel");
			this.groupSizeLabel.Name = "groupSizeLabel";
			// 
			// enableGainGroupingCheckBox
			// 
			componentResourceManager.ApplyResources(this.enableGainGroupingCheckBox, "enableGainGroupingCheckBox");
			this.enableGainGroupingCheckBox.Name = "enableGainGroupingCheckBox";
			this.enableGainGroupingCheckBox.UseVisualStyleBackColor = true;
			this.enableGainGroupingCheckBox.CheckedChanged += new System.EventHandler(this.EnableGainGroupingCheckedChanged);
			// 
			// comboBoxUserMode
			// 
			this.comboBoxUserMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxUserMode.FormattingEnabled = true;
			this.comboBoxUserMode.Items.AddRange(new object[] {
            componentResourceManager.GetString("comboBoxUserMode.Items"),
            componentResourceManager.GetString("comboBoxUserMode.Items1")});
			componentResourceManager.ApplyResources(this.comboBoxUserMode, "comboBoxUserMode");
			this.comboBoxUserMode.Name = "comboBoxUserMode";
			this.comboBoxUserMode.SelectedIndexChanged += new System.EventHandler(this.UserModeSelectedIndexChanged);
			// 
			// labelUserMode
			// 
			componentResourceManager.ApplyResources(this.labelUserMode, "labelUserMode");
			this.labelUserMode.Name = "labelUserMode";
			// 
			// dividerLabelGainGrouping
			// 
			this.dividerLabelGainGrouping.AutoSize = true;
			this.dividerLabelGainGrouping.LineLengthRatio = 10;
			componentResourceManager.ApplyResources(this.dividerLabelGainGrouping, "dividerLabelGainGrouping");
			this.dividerLabelGainGrouping.Bordered = System.Windows.Forms.Border3DStyle.Etched;
			this.dividerLabelGainGrouping.Name = "dividerLabelGainGrouping";
			// 
			// dividerLabelUserMode
			// 
			this.dividerLabelUserMode.AutoSize = false;
			this.dividerLabelUserMode.LineLengthRatio = 10;
			componentResourceManager.ApplyResources(this.dividerLabelUserMode, "dividerLabelUserMode");
			this.dividerLabelUserMode.Bordered = System.Windows.Forms.Border3DStyle.Etched;
			this.dividerLabelUserMode.Name = "dividerLabelUserMode";
			// 
			// comboBoxUnits
			// 
			this.comboBoxUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxUnits.FormattingEnabled = true;
			this.comboBoxUnits.Items.AddRange(new object[] {
            componentResourceManager.GetString("comboBoxUnits.Items"),
            componentResourceManager.GetString("comboBoxUnits.Items1")});
			componentResourceManager.ApplyResources(this.comboBoxUnits, "comboBoxUnits");
			this.comboBoxUnits.Name = "comboBoxUnits";
			// 
			// label17
			// 
			componentResourceManager.ApplyResources(this.label17, "label17");
			this.label17.Name = "label17";
			// 
			// comboBoxLanguage
			// 
			this.comboBoxLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLanguage.FormattingEnabled = true;
			this.comboBoxLanguage.Items.AddRange(new object[] {
            componentResourceManager.GetString("comboBoxLanguage.Items")});
			componentResourceManager.ApplyResources(this.comboBoxLanguage, "comboBoxLanguage");
			this.comboBoxLanguage.Name = "comboBoxLanguage";
			// 
			// label16
			// 
			componentResourceManager.ApplyResources(this.label16, "label16");
			this.label16.Name = "label16";
			// 
			// dividerLabelLanguageAndUnits
			// 
			this.dividerLabelLanguageAndUnits.AutoSize = false;
			this.dividerLabelLanguageAndUnits.LineLengthRatio = 10;
			componentResourceManager.ApplyResources(this.dividerLabelLanguageAndUnits, "dividerLabelLanguageAndUnits");
			this.dividerLabelLanguageAndUnits.Bordered = System.Windows.Forms.Border3DStyle.Etched;
			this.dividerLabelLanguageAndUnits.Name = "dividerLabelLanguageAndUnits";
			// 
			// panelCalculationParameters
			// 
			this.panelCalculationParameters.Controls.Add(this.panelSoundPressureSummation);
			this.panelCalculationParameters.Controls.Add(this.dividerLaberSoundPressureSummation);
			this.panelCalculationParameters.Controls.Add(this.dividerLabelMappingSettings);
			this.panelCalculationParameters.Controls.Add(this.dividerLabelCalcAccuracy);
			this.panelCalculationParameters.Controls.Add(this.dividerLabelInputSignalType);
			this.panelCalculationParameters.Controls.Add(this.label1);
			this.panelCalculationParameters.Controls.Add(this.panel3);
			this.panelCalculationParameters.Controls.Add(this.comboBoxMappingResolution);
			this.panelCalculationParameters.Controls.Add(this.panel4);
			componentResourceManager.ApplyResources(this.panelCalculationParameters, "panelCalculationParameters");
			this.panelCalculationParameters.Name = "panelCalculationParameters";
			this.panelCalculationParameters.Tag = "1";
			// 
			// panelSoundPressureSummation
			// 
			componentResourceManager.ApplyResources(this.panelSoundPressureSummation, "panelSoundPressureSummation");
			this.panelSoundPressureSummation.Name = "panelSoundPressureSummation";
			// 
			// dividerLaberSoundPressureSummation
			// 
			this.dividerLaberSoundPressureSummation.AutoSize = true;
			this.dividerLaberSoundPressureSummation.LineLengthRatio = 10;
			componentResourceManager.ApplyResources(this.dividerLaberSoundPressureSummation, "dividerLaberSoundPressureSummation");
			this.dividerLaberSoundPressureSummation.Bordered = System.Windows.Forms.Border3DStyle.Etched;
			this.dividerLaberSoundPressureSummation.Name = "dividerLaberSoundPressureSummation";
			// 
			// dividerLabelMappingSettings
			// 
			this.dividerLabelMappingSettings.AutoSize = false;
			this.dividerLabelMappingSettings.LineLengthRatio = 10;
			componentResourceManager.ApplyResources(this.dividerLabelMappingSettings, "dividerLabelMappingSettings");
			this.dividerLabelMappingSettings.Bordered = System.Windows.Forms.Border3DStyle.Etched;
			this.dividerLabelMappingSettings.Name = "dividerLabelMappingSettings";
			// 
			// dividerLabelCalcAccuracy
			// 
			this.dividerLabelCalcAccuracy.AutoSize = true;
			this.dividerLabelCalcAccuracy.LineLengthRatio = 10;
			componentResourceManager.ApplyResources(this.dividerLabelCalcAccuracy, "dividerLabelCalcAccuracy");
			this.dividerLabelCalcAccuracy.Bordered = System.Windows.Forms.Border3DStyle.Etched;
			this.dividerLabelCalcAccuracy.Name = "dividerLabelCalcAccuracy";
			// 
			// dividerLabelInputSignalType
			// 
			this.dividerLabelInputSignalType.AutoSize = true;
			this.dividerLabelInputSignalType.LineLengthRatio = 10;
			componentResourceManager.ApplyResources(this.dividerLabelInputSignalType, "dividerLabelInputSignalType");
			this.dividerLabelInputSignalType.Bordered = System.Windows.Forms.Border3DStyle.Etched;
			this.dividerLabelInputSignalType.Name = "dividerLabelInputSignalType";
			// 
			// label1
			// 
			componentResourceManager.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.radioButtonInputTypeProgram);
			this.panel3.Controls.Add(this.radioButtonInputTypeMusic);
			this.panel3.Controls.Add(this.radioButtonInputTypeAES2);
			componentResourceManager.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// radioButtonInputTypeProgram
			// 
			componentResourceManager.ApplyResources(this.radioButtonInputTypeProgram, "radioButtonInputTypeProgram");
			this.radioButtonInputTypeProgram.Name = "radioButtonInputTypeProgram";
			this.radioButtonInputTypeProgram.TabStop = true;
			this.radioButtonInputTypeProgram.UseVisualStyleBackColor = true;
			// 
			// radioButtonInputTypeMusic
			// 
			componentResourceManager.ApplyResources(this.radioButtonInputTypeMusic, "radioButtonInputTypeMusic");
			this.radioButtonInputTypeMusic.Name = "radioButtonInputTypeMusic";
			this.radioButtonInputTypeMusic.TabStop = true;
			this.radioButtonInputTypeMusic.UseVisualStyleBackColor = true;
			// 
			// radioButtonInputTypeAES2
			// 
			componentResourceManager.ApplyResources(this.radioButtonInputTypeAES2, "radioButtonInputTypeAES2");
			this.radioButtonInputTypeAES2.Name = "radioButtonInputTypeAES2";
			this.radioButtonInputTypeAES2.TabStop = true;
			this.radioButtonInputTypeAES2.UseVisualStyleBackColor = true;
			// 
			// comboBoxMappingResolution
			// 
			this.comboBoxMappingResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxMappingResolution.FormattingEnabled = true;
			this.comboBoxMappingResolution.Items.AddRange(new object[] {
            componentResourceManager.GetString("comboBoxMappingResolution.Items"),
            componentResourceManager.GetString("comboBoxMappingResolution.Items1"),
            componentResourceManager.GetString("comboBoxMappingResolution.Items2"),
            componentResourceManager.GetString("comboBoxMappingResolution.Items3"),
            componentResourceManager.GetString("comboBoxMappingResolution.Items4")});
			componentResourceManager.ApplyResources(this.comboBoxMappingResolution, "comboBoxMappingResolution");
			this.comboBoxMappingResolution.Name = "comboBoxMappingResolution";
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.radioButtonAccuracyFast);
			this.panel4.Controls.Add(this.radioButtonAccuracyHigh);
			componentResourceManager.ApplyResources(this.panel4, "panel4");
			this.panel4.Name = "panel4";
			// 
			// radioButtonAccuracyFast
			// 
			componentResourceManager.ApplyResources(this.radioButtonAccuracyFast, "radioButtonAccuracyFast");
			this.radioButtonAccuracyFast.Name = "radioButtonAccuracyFast";
			this.radioButtonAccuracyFast.TabStop = true;
			this.radioButtonAccuracyFast.UseVisualStyleBackColor = true;
			// 
			// radioButtonAccuracyHigh
			// 
			componentResourceManager.ApplyResources(this.radioButtonAccuracyHigh, "radioButtonAccuracyHigh");
			this.radioButtonAccuracyHigh.Name = "radioButtonAccuracyHigh";
			this.radioButtonAccuracyHigh.TabStop = true;
			this.radioButtonAccuracyHigh.UseVisualStyleBackColor = true;
			// 
			// panelGridAndSnapping
			// 
			componentResourceManager.ApplyResources(this.panelGridAndSnapping, "panelGridAndSnapping");
			this.panelGridAndSnapping.Controls.Add(this.panelGridSuboptions);
			this.panelGridAndSnapping.Controls.Add(this.panelGridMain);
			this.panelGridAndSnapping.Name = "panelGridAndSnapping";
			// 
			// panelGridSuboptions
			// 
			this.panelGridSuboptions.Controls.Add(this.groupBoxOrientationSnapping);
			this.panelGridSuboptions.Controls.Add(this.groupBoxSnappingPosition);
			this.panelGridSuboptions.Controls.Add(this.comboBoxSnappingSphereOfAction);
			this.panelGridSuboptions.Controls.Add(this.labelSnappingSphere);
			this.panelGridSuboptions.Controls.Add(this.dividerLabelSnapping);
			this.panelGridSuboptions.Controls.Add(this.labelGridSize);
			this.panelGridSuboptions.Controls.Add(this.numericUpDownGridSizeManual);
			this.panelGridSuboptions.Controls.Add(this.radioButtonGridSizeAuto);
			this.panelGridSuboptions.Controls.Add(this.radioButtonGridSizeManual);
			componentResourceManager.ApplyResources(this.panelGridSuboptions, "panelGridSuboptions");
			this.panelGridSuboptions.Name = "panelGridSuboptions";
			// 
			// groupBoxOrientationSnapping
			// 
			this.groupBoxOrientationSnapping.Controls.Add(this.checkBoxSnapAngleAudienceZones);
			this.groupBoxOrientationSnapping.Controls.Add(this.checkBoxSnapAngleSoundSources);
			this.groupBoxOrientationSnapping.Controls.Add(this.checkBoxSnapAngleReceivers);
			this.groupBoxOrientationSnapping.Controls.Add(this.checkBoxSnapAngleSectionPlanes);
			componentResourceManager.ApplyResources(this.groupBoxOrientationSnapping, "groupBoxOrientationSnapping");
			this.groupBoxOrientationSnapping.Name = "groupBoxOrientationSnapping";
			this.groupBoxOrientationSnapping.TabStop = false;
			// 
			// checkBoxSnapAngleAudienceZones
			// 
			componentResourceManager.ApplyResources(this.checkBoxSnapAngleAudienceZones, "checkBoxSnapAngleAudienceZones");
			this.checkBoxSnapAngleAudienceZones.Name = "checkBoxSnapAngleAudienceZones";
			this.checkBoxSnapAngleAudienceZones.UseVisualStyleBackColor = true;
			// 
			// checkBoxSnapAngleSoundSources
			// 
			componentResourceManager.ApplyResources(this.checkBoxSnapAngleSoundSources, "checkBoxSnapAngleSoundSources");
			this.checkBoxSnapAngleSoundSources.Name = "checkBoxSnapAngleSoundSources";
			this.checkBoxSnapAngleSoundSources.UseVisualStyleBackColor = true;
			// 
			// checkBoxSnapAngleReceivers
			// 
			componentResourceManager.ApplyResources(this.checkBoxSnapAngleReceivers, "checkBoxSnapAngleReceivers");
			this.checkBoxSnapAngleReceivers.Name = "checkBoxSnapAngleReceivers";
			this.checkBoxSnapAngleReceivers.UseVisualStyleBackColor = true;
			// 
			// checkBoxSnapAngleSectionPlanes
			// 
			componentResourceManager.ApplyResources(this.checkBoxSnapAngleSectionPlanes, "checkBoxSnapAngleSectionPlanes");
			this.checkBoxSnapAngleSectionPlanes.Name = "checkBoxSnapAngleSectionPlanes";
			this.checkBoxSnapAngleSectionPlanes.UseVisualStyleBackColor = true;
			// 
			// groupBoxSnappingPosition
			// 
			this.groupBoxSnappingPosition.Controls.Add(this.checkBoxSnapPosSoundsources);
			this.groupBoxSnappingPosition.Controls.Add(this.checkBoxSnapPosAudienceZones);
			this.groupBoxSnappingPosition.Controls.Add(this.checkBoxSnapPosSectionPlanes);
			this.groupBoxSnappingPosition.Controls.Add(this.checkBoxSnapPosReceiver);
			componentResourceManager.ApplyResources(this.groupBoxSnappingPosition, "groupBoxSnappingPosition");
			this.groupBoxSnappingPosition.Name = "groupBoxSnappingPosition";
			this.groupBoxSnappingPosition.TabStop = false;
			// 
			// checkBoxSnapPosSoundsources
			// 
			componentResourceManager.ApplyResources(this.checkBoxSnapPosSoundsources, "checkBoxSnapPosSoundsources");
			this.checkBoxSnapPosSoundsources.Name = "checkBoxSnapPosSoundsources";
			this.checkBoxSnapPosSoundsources.UseVisualStyleBackColor = true;
			// 
			// checkBoxSnapPosAudienceZones
			// 
			componentResourceManager.ApplyResources(this.checkBoxSnapPosAudienceZones, "checkBoxSnapPosAudienceZones");
			this.checkBoxSnapPosAudienceZones.Name = "checkBoxSnapPosAudienceZones";
			this.checkBoxSnapPosAudienceZones.UseVisualStyleBackColor = true;
			// 
			// checkBoxSnapPosSectionPlanes
			// 
			componentResourceManager.ApplyResources(this.checkBoxSnapPosSectionPlanes, "checkBoxSnapPosSectionPlanes");
			this.checkBoxSnapPosSectionPlanes.Name = "checkBoxSnapPosSectionPlanes";
			this.checkBoxSnapPosSectionPlanes.UseVisualStyleBackColor = true;
			// 
			// checkBoxSnapPosReceiver
			// 
			componentResourceManager.ApplyResources(this.checkBoxSnapPosReceiver, "checkBoxSnapPosReceiver");
			this.checkBoxSnapPosReceiver.Name = "checkBoxSnapPosReceiver";
			this.checkBoxSnapPosReceiver.UseVisualStyleBackColor = true;
			// 
			// comboBoxSnappingSphereOfAction
			// 
			this.comboBoxSnappingSphereOfAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSnappingSphereOfAction.FormattingEnabled = true;
			this.comboBoxSnappingSphereOfAction.Items.AddRange(new object[] {
            componentResourceManager.GetString("comboBoxSnappingSphereOfAction.Items"),
            componentResourceManager.GetString("comboBoxSnappingSphereOfAction.Items1"),
            componentResourceManager.GetString("comboBoxSnappingSphereOfAction.Items2")});
			componentResourceManager.ApplyResources(this.comboBoxSnappingSphereOfAction, "comboBoxSnappingSphereOfAction");
			this.comboBoxSnappingSphereOfAction.Name = "comboBoxSnappingSphereOfAction";
			// 
			// labelSnappingSphere
			// 
			componentResourceManager.ApplyResources(this.labelSnappingSphere, "labelSnappingSphere");
			this.labelSnappingSphere.Name = "labelSnappingSphere";
			// 
			// dividerLabelSnapping
			// 
			componentResourceManager.ApplyResources(this.dividerLabelSnapping, "dividerLabelSnapping");
			this.dividerLabelSnapping.AutoSize = false;
			this.dividerLabelSnapping.LineLengthRatio = 10;
			this.dividerLabelSnapping.Bordered = System.Windows.Forms.Border3DStyle.Etched;
			this.dividerLabelSnapping.Name = "dividerLabelSnapping";
			// 
			// labelGridSize
			// 
			componentResourceManager.ApplyResources(this.labelGridSize, "labelGridSize");
			this.labelGridSize.Name = "labelGridSize";
			// 
			// numericUpDownGridSizeManual
			// 
			this.numericUpDownGridSizeManual.DecimalPlaces = 3;
			componentResourceManager.ApplyResources(this.numericUpDownGridSizeManual, "numericUpDownGridSizeManual");
			this.numericUpDownGridSizeManual.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.numericUpDownGridSizeManual.Name = "numericUpDownGridSizeManual";
			this.numericUpDownGridSizeManual.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			// 
			// radioButtonGridSizeAuto
			// 
			componentResourceManager.ApplyResources(this.radioButtonGridSizeAuto, "radioButtonGridSizeAuto");
			this.radioButtonGridSizeAuto.Name = "radioButtonGridSizeAuto";
			this.radioButtonGridSizeAuto.TabStop = true;
			this.radioButtonGridSizeAuto.UseVisualStyleBackColor = true;
			this.radioButtonGridSizeAuto.CheckedChanged += new System.EventHandler(this.GridSizeCheckedChanged);
			// 
			// radioButtonGridSizeManual
			// 
			componentResourceManager.ApplyResources(this.radioButtonGridSizeManual, "radioButtonGridSizeManual");
			this.radioButtonGridSizeManual.Name = "radioButtonGridSizeManual";
			this.radioButtonGridSizeManual.TabStop = true;
			this.radioButtonGridSizeManual.UseVisualStyleBackColor = true;
			this.radioButtonGridSizeManual.CheckedChanged += new System.EventHandler(this.GridSizeCheckedChanged);
			// 
			// panelGridMain
			// 
			this.panelGridMain.Controls.Add(this.dividerLabelGridAndSnapping);
			this.panelGridMain.Controls.Add(this.label7);
			this.panelGridMain.Controls.Add(this.comboBoxGridAppearance);
			componentResourceManager.ApplyResources(this.panelGridMain, "panelGridMain");
			this.panelGridMain.Name = "panelGridMain";
			// 
			// dividerLabelGridAndSnapping
			// 
			componentResourceManager.ApplyResources(this.dividerLabelGridAndSnapping, "dividerLabelGridAndSnapping");
			this.dividerLabelGridAndSnapping.AutoSize = false;
			this.dividerLabelGridAndSnapping.LineLengthRatio = 10;
			this.dividerLabelGridAndSnapping.Bordered = System.Windows.Forms.Border3DStyle.Etched;
			this.dividerLabelGridAndSnapping.Name = "dividerLabelGridAndSnapping";
			// 
			// label7
			// 
			componentResourceManager.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// comboBoxGridAppearance
			// 
			this.comboBoxGridAppearance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxGridAppearance.FormattingEnabled = true;
			this.comboBoxGridAppearance.Items.AddRange(new object[] {
            componentResourceManager.GetString("comboBoxGridAppearance.Items"),
            componentResourceManager.GetString("comboBoxGridAppearance.Items1"),
            componentResourceManager.GetString("comboBoxGridAppearance.Items2")});
			componentResourceManager.ApplyResources(this.comboBoxGridAppearance, "comboBoxGridAppearance");
			this.comboBoxGridAppearance.Name = "comboBoxGridAppearance";
			this.comboBoxGridAppearance.SelectedIndexChanged += new System.EventHandler(this.GridAppearanceSelectedIndexChanged);
			// 
			// panelMappingScaling
			// 
			this.panelMappingScaling.Controls.Add(this.groupBoxMappingScaleSNRatio);
			this.panelMappingScaling.Controls.Add(this.groupBoxMappingScaleDirectSPL);
			this.panelMappingScaling.Controls.Add(this.dividerLabelMappingColors);
			componentResourceManager.ApplyResources(this.panelMappingScaling, "panelMappingScaling");
			this.panelMappingScaling.Name = "panelMappingScaling";
			this.panelMappingScaling.Tag = "3";
			// 
			// groupBoxMappingScaleSNRatio
			// 
			this.groupBoxMappingScaleSNRatio.Controls.Add(this.label8);
			this.groupBoxMappingScaleSNRatio.Controls.Add(this.label11);
			this.groupBoxMappingScaleSNRatio.Controls.Add(this.label12);
			this.groupBoxMappingScaleSNRatio.Controls.Add(this.label13);
			this.groupBoxMappingScaleSNRatio.Controls.Add(this.checkBoxColorsInvertedSNRatio);
			this.groupBoxMappingScaleSNRatio.Controls.Add(this.numericUpDownLowerLimitSNRatio);
			this.groupBoxMappingScaleSNRatio.Controls.Add(this.numericUpDownUpperLimitSNRatio);
			this.groupBoxMappingScaleSNRatio.Controls.Add(this.checkBoxMappingScaleAutoSNRatio);
			componentResourceManager.ApplyResources(this.groupBoxMappingScaleSNRatio, "groupBoxMappingScaleSNRatio");
			this.groupBoxMappingScaleSNRatio.Name = "groupBoxMappingScaleSNRatio";
			this.groupBoxMappingScaleSNRatio.TabStop = false;
			// 
			// label8
			// 
			componentResourceManager.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// label11
			// 
			componentResourceManager.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// label12
			// 
			componentResourceManager.ApplyResources(this.label12, "label12");
			this.label12.Name = "label12";
			// 
			// label13
			// 
			componentResourceManager.ApplyResources(this.label13, "label13");
			this.label13.Name = "label13";
			// 
			// checkBoxColorsInvertedSNRatio
			// 
			componentResourceManager.ApplyResources(this.checkBoxColorsInvertedSNRatio, "checkBoxColorsInvertedSNRatio");
			this.checkBoxColorsInvertedSNRatio.Name = "checkBoxColorsInvertedSNRatio";
			this.checkBoxColorsInvertedSNRatio.UseVisualStyleBackColor = true;
			// 
			// numericUpDownLowerLimitSNRatio
			// 
			componentResourceManager.ApplyResources(this.numericUpDownLowerLimitSNRatio, "numericUpDownLowerLimitSNRatio");
			this.numericUpDownLowerLimitSNRatio.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
			this.numericUpDownLowerLimitSNRatio.Minimum = new decimal(new int[] {
            200,
            0,
            0,
            -2147483648});
			this.numericUpDownLowerLimitSNRatio.Name = "numericUpDownLowerLimitSNRatio";
			// 
			// numericUpDownUpperLimitSNRatio
			// 
			componentResourceManager.ApplyResources(this.numericUpDownUpperLimitSNRatio, "numericUpDownUpperLimitSNRatio");
			this.numericUpDownUpperLimitSNRatio.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
			this.numericUpDownUpperLimitSNRatio.Minimum = new decimal(new int[] {
            200,
            0,
            0,
            -2147483648});
			this.numericUpDownUpperLimitSNRatio.Name = "numericUpDownUpperLimitSNRatio";
			// 
			// checkBoxMappingScaleAutoSNRatio
			// 
			componentResourceManager.ApplyResources(this.checkBoxMappingScaleAutoSNRatio, "checkBoxMappingScaleAutoSNRatio");
			this.checkBoxMappingScaleAutoSNRatio.Name = "checkBoxMappingScaleAutoSNRatio";
			this.checkBoxMappingScaleAutoSNRatio.UseVisualStyleBackColor = true;
			this.checkBoxMappingScaleAutoSNRatio.CheckedChanged += new System.EventHandler(this.MappingScaleAutoCheckedChanged);
			// 
			// groupBoxMappingScaleDirectSPL
			// 
			this.groupBoxMappingScaleDirectSPL.Controls.Add(this.checkBoxColorsInvertedDirectSPL);
			this.groupBoxMappingScaleDirectSPL.Controls.Add(this.label6);
			this.groupBoxMappingScaleDirectSPL.Controls.Add(this.numericUpDownLowerLimitDirectSPL);
			this.groupBoxMappingScaleDirectSPL.Controls.Add(this.label5);
			this.groupBoxMappingScaleDirectSPL.Controls.Add(this.numericUpDownUpperLimitDirectSPL);
			this.groupBoxMappingScaleDirectSPL.Controls.Add(this.label4);
			this.groupBoxMappingScaleDirectSPL.Controls.Add(this.checkBoxMappingScaleAutoDirectSPL);
			this.groupBoxMappingScaleDirectSPL.Controls.Add(this.label3);
			componentResourceManager.ApplyResources(this.groupBoxMappingScaleDirectSPL, "groupBoxMappingScaleDirectSPL");
			this.groupBoxMappingScaleDirectSPL.Name = "groupBoxMappingScaleDirectSPL";
			this.groupBoxMappingScaleDirectSPL.TabStop = false;
			// 
			// checkBoxColorsInvertedDirectSPL
			// 
			componentResourceManager.ApplyResources(this.checkBoxColorsInvertedDirectSPL, "checkBoxColorsInvertedDirectSPL");
			this.checkBoxColorsInvertedDirectSPL.Name = "checkBoxColorsInvertedDirectSPL";
			this.checkBoxColorsInvertedDirectSPL.UseVisualStyleBackColor = true;
			// 
			// label6
			// 
			componentResourceManager.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// numericUpDownLowerLimitDirectSPL
			// 
			componentResourceManager.ApplyResources(this.numericUpDownLowerLimitDirectSPL, "numericUpDownLowerLimitDirectSPL");
			this.numericUpDownLowerLimitDirectSPL.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
			this.numericUpDownLowerLimitDirectSPL.Minimum = new decimal(new int[] {
            200,
            0,
            0,
            -2147483648});
			this.numericUpDownLowerLimitDirectSPL.Name = "numericUpDownLowerLimitDirectSPL";
			// 
			// label5
			// 
			componentResourceManager.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// numericUpDownUpperLimitDirectSPL
			// 
			componentResourceManager.ApplyResources(this.numericUpDownUpperLimitDirectSPL, "numericUpDownUpperLimitDirectSPL");
			this.numericUpDownUpperLimitDirectSPL.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
			this.numericUpDownUpperLimitDirectSPL.Minimum = new decimal(new int[] {
            200,
            0,
            0,
            -2147483648});
			this.numericUpDownUpperLimitDirectSPL.Name = "numericUpDownUpperLimitDirectSPL";
			// 
			// label4
			// 
			componentResourceManager.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// checkBoxMappingScaleAutoDirectSPL
			// 
			componentResourceManager.ApplyResources(this.checkBoxMappingScaleAutoDirectSPL, "checkBoxMappingScaleAutoDirectSPL");
			this.checkBoxMappingScaleAutoDirectSPL.Name = "checkBoxMappingScaleAutoDirectSPL";
			this.checkBoxMappingScaleAutoDirectSPL.UseVisualStyleBackColor = true;
			this.checkBoxMappingScaleAutoDirectSPL.CheckedChanged += new System.EventHandler(this.MappingScaleAutoCheckedChanged);
			// 
			// label3
			// 
			componentResourceManager.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// dividerLabelMappingColors
			// 
			this.dividerLabelMappingColors.AutoSize = false;
			this.dividerLabelMappingColors.LineLengthRatio = 10;
			componentResourceManager.ApplyResources(this.dividerLabelMappingColors, "dividerLabelMappingColors");
			this.dividerLabelMappingColors.Bordered = System.Windows.Forms.Border3DStyle.Etched;
			this.dividerLabelMappingColors.Name = "dividerLabelMappingColors";
			// 
			// panelLevelView
			// 
			this.panelLevelView.Controls.Add(this.panelLevelLimits);
			this.panelLevelView.Controls.Add(this.dividerLabelLevelView);
			this.panelLevelView.Controls.Add(this.checkBoxLevelsScaleAuto);
			componentResourceManager.ApplyResources(this.panelLevelView, "panelLevelView");
			this.panelLevelView.Name = "panelLevelView";
			// 
			// panelLevelLimits
			// 
			this.panelLevelLimits.Controls.Add(this.numericUpDownLevelsLower);
			this.panelLevelLimits.Controls.Add(this.labelLevelsLower);
			this.panelLevelLimits.Controls.Add(this.numericUpDownLevelsUpper);
			this.panelLevelLimits.Controls.Add(this.labelLevelsUpper);
			componentResourceManager.ApplyResources(this.panelLevelLimits, "panelLevelLimits");
			this.panelLevelLimits.Name = "panelLevelLimits";
			// 
			// numericUpDownLevelsLower
			// 
			componentResourceManager.ApplyResources(this.numericUpDownLevelsLower, "numericUpDownLevelsLower");
			this.numericUpDownLevelsLower.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
			this.numericUpDownLevelsLower.Minimum = new decimal(new int[] {
            200,
            0,
            0,
            -2147483648});
			this.numericUpDownLevelsLower.Name = "numericUpDownLevelsLower";
			// 
			// labelLevelsLower
			// 
			componentResourceManager.ApplyResources(this.labelLevelsLower, "labelLevelsLower");
			this.labelLevelsLower.Name = "labelLevelsLower";
			// 
			// numericUpDownLevelsUpper
			// 
			componentResourceManager.ApplyResources(this.numericUpDownLevelsUpper, "numericUpDownLevelsUpper");
			this.numericUpDownLevelsUpper.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
			this.numericUpDownLevelsUpper.Minimum = new decimal(new int[] {
            200,
            0,
            0,
            -2147483648});
			this.numericUpDownLevelsUpper.Name = "numericUpDownLevelsUpper";
			// 
			// labelLevelsUpper
			// 
			componentResourceManager.ApplyResources(this.labelLevelsUpper, "labelLevelsUpper");
			this.labelLevelsUpper.Name = "labelLevelsUpper";
			// 
			// dividerLabelLevelView
			// 
			this.dividerLabelLevelView.AutoSize = false;
			this.dividerLabelLevelView.LineLengthRatio = 0;
			componentResourceManager.ApplyResources(this.dividerLabelLevelView, "dividerLabelLevelView");
			this.dividerLabelLevelView.Bordered = System.Windows.Forms.Border3DStyle.Etched;
			this.dividerLabelLevelView.Name = "dividerLabelLevelView";
			// 
			// checkBoxLevelsScaleAuto
			// 
			componentResourceManager.ApplyResources(this.checkBoxLevelsScaleAuto, "checkBoxLevelsScaleAuto");
			this.checkBoxLevelsScaleAuto.Name = "checkBoxLevelsScaleAuto";
			this.checkBoxLevelsScaleAuto.UseVisualStyleBackColor = true;
			this.checkBoxLevelsScaleAuto.CheckedChanged += new System.EventHandler(this.LevelsScaleAutoCheckedChanged);
			// 
			// panelFrequencyResponse
			// 
			this.panelFrequencyResponse.Controls.Add(this.panelFreqRespScaleLimits);
			this.panelFrequencyResponse.Controls.Add(this.checkBoxFrequencyResponseScaling);
			this.panelFrequencyResponse.Controls.Add(this.comboBoxBarLineChart);
			this.panelFrequencyResponse.Controls.Add(this.labelFrequencyResponseChartType);
			this.panelFrequencyResponse.Controls.Add(this.dividerLabelFrequencyResponse);
			componentResourceManager.ApplyResources(this.panelFrequencyResponse, "panelFrequencyResponse");
			this.panelFrequencyResponse.Name = "panelFrequencyResponse";
			this.panelFrequencyResponse.Tag = "4";
			// 
			// panelFreqRespScaleLimits
			// 
			this.panelFreqRespScaleLimits.Controls.Add(this.groupBoxFrequencyResponseRelative);
			this.panelFreqRespScaleLimits.Controls.Add(this.groupBoxFrequencyResponseAbsolute);
			componentResourceManager.ApplyResources(this.panelFreqRespScaleLimits, "panelFreqRespScaleLimits");
			this.panelFreqRespScaleLimits.Name = "panelFreqRespScaleLimits";
			// 
			// groupBoxFrequencyResponseRelative
			// 
			this.groupBoxFrequencyResponseRelative.Controls.Add(this.label14);
			this.groupBoxFrequencyResponseRelative.Controls.Add(this.label15);
			this.groupBoxFrequencyResponseRelative.Controls.Add(this.numericUpDownFreqRespRelLower);
			this.groupBoxFrequencyResponseRelative.Controls.Add(this.numericUpDownFreqRespRelUpper);
			componentResourceManager.ApplyResources(this.groupBoxFrequencyResponseRelative, "groupBoxFrequencyResponseRelative");
			this.groupBoxFrequencyResponseRelative.Name = "groupBoxFrequencyResponseRelative";
			this.groupBoxFrequencyResponseRelative.TabStop = false;
			// 
			// label14
			// 
			componentResourceManager.ApplyResources(this.label14, "label14");
			this.label14.Name = "label14";
			// 
			// label15
			// 
			componentResourceManager.ApplyResources(this.label15, "label15");
			this.label15.Name = "label15";
			// 
			// numericUpDownFreqRespRelLower
			// 
			componentResourceManager.ApplyResources(this.numericUpDownFreqRespRelLower, "numericUpDownFreqRespRelLower");
			this.numericUpDownFreqRespRelLower.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
			this.numericUpDownFreqRespRelLower.Minimum = new decimal(new int[] {
            200,
            0,
            0,
            -2147483648});
			this.numericUpDownFreqRespRelLower.Name = "numericUpDownFreqRespRelLower";
			// 
			// numericUpDownFreqRespRelUpper
			// 
			componentResourceManager.ApplyResources(this.numericUpDownFreqRespRelUpper, "numericUpDownFreqRespRelUpper");
			this.numericUpDownFreqRespRelUpper.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
			this.numericUpDownFreqRespRelUpper.Minimum = new decimal(new int[] {
            200,
            0,
            0,
            -2147483648});
			this.numericUpDownFreqRespRelUpper.Name = "numericUpDownFreqRespRelUpper";
			// 
			// groupBoxFrequencyResponseAbsolute
			// 
			this.groupBoxFrequencyResponseAbsolute.Controls.Add(this.labelFreqRespLowerLimit);
			this.groupBoxFrequencyResponseAbsolute.Controls.Add(this.numericUpDownFreqRespAbsLower);
			this.groupBoxFrequencyResponseAbsolute.Controls.Add(this.numericUpDownFreqRespAbsUpper);
			this.groupBoxFrequencyResponseAbsolute.Controls.Add(this.labelFreqRespUpperLimit);
			componentResourceManager.ApplyResources(this.groupBoxFrequencyResponseAbsolute, "groupBoxFrequencyResponseAbsolute");
			this.groupBoxFrequencyResponseAbsolute.Name = "groupBoxFrequencyResponseAbsolute";
			this.groupBoxFrequencyResponseAbsolute.TabStop = false;
			// 
			// labelFreqRespLowerLimit
			// 
			componentResourceManager.ApplyResources(this.labelFreqRespLowerLimit, "labelFreqRespLowerLimit");
			this.labelFreqRespLowerLimit.Name = "labelFreqRespLowerLimit";
			// 
			// numericUpDownFreqRespAbsLower
			// 
			componentResourceManager.ApplyResources(this.numericUpDownFreqRespAbsLower, "numericUpDownFreqRespAbsLower");
			this.numericUpDownFreqRespAbsLower.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
			this.numericUpDownFreqRespAbsLower.Minimum = new decimal(new int[] {
            200,
            0,
            0,
            -2147483648});
			this.numericUpDownFreqRespAbsLower.Name = "numericUpDownFreqRespAbsLower";
			// 
			// numericUpDownFreqRespAbsUpper
			// 
			componentResourceManager.ApplyResources(this.numericUpDownFreqRespAbsUpper, "numericUpDownFreqRespAbsUpper");
			this.numericUpDownFreqRespAbsUpper.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
			this.numericUpDownFreqRespAbsUpper.Minimum = new decimal(new int[] {
            200,
            0,
            0,
            -2147483648});
			this.numericUpDownFreqRespAbsUpper.Name = "numericUpDownFreqRespAbsUpper";
			// 
			// labelFreqRespUpperLimit
			// 
			componentResourceManager.ApplyResources(this.labelFreqRespUpperLimit, "labelFreqRespUpperLimit");
			this.labelFreqRespUpperLimit.Name = "labelFreqRespUpperLimit";
			// 
			// checkBoxFrequencyResponseScaling
			// 
			componentResourceManager.ApplyResources(this.checkBoxFrequencyResponseScaling, "checkBoxFrequencyResponseScaling");
			this.checkBoxFrequencyResponseScaling.Name = "checkBoxFrequencyResponseScaling";
			this.checkBoxFrequencyResponseScaling.UseVisualStyleBackColor = true;
			this.checkBoxFrequencyResponseScaling.CheckedChanged += new System.EventHandler(this.FrequencyResponseScalingCheckedChanged);
			// 
			// comboBoxBarLineChart
			// 
			this.comboBoxBarLineChart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxBarLineChart.FormattingEnabled = true;
			this.comboBoxBarLineChart.Items.AddRange(new object[] {
            componentResourceManager.GetString("comboBoxBarLineChart.Items"),
            componentResourceManager.GetString("comboBoxBarLineChart.Items1")});
			componentResourceManager.ApplyResources(this.comboBoxBarLineChart, "comboBoxBarLineChart");
			this.comboBoxBarLineChart.Name = "comboBoxBarLineChart";
			// 
			// labelFrequencyResponseChartType
			// 
			componentResourceManager.ApplyResources(this.labelFrequencyResponseChartType, "labelFrequencyResponseChartType");
			this.labelFrequencyResponseChartType.Name = "labelFrequencyResponseChartType";
			// 
			// dividerLabelFrequencyResponse
			// 
			this.dividerLabelFrequencyResponse.AutoSize = false;
			this.dividerLabelFrequencyResponse.LineLengthRatio = 0;
			componentResourceManager.ApplyResources(this.dividerLabelFrequencyResponse, "dividerLabelFrequencyResponse");
			this.dividerLabelFrequencyResponse.Bordered = System.Windows.Forms.Border3DStyle.Etched;
			this.dividerLabelFrequencyResponse.Name = "dividerLabelFrequencyResponse";
			// 
			// panelTimeOfArrival
			// 
			this.panelTimeOfArrival.Controls.Add(this.dividerLabelTimeOfArrival);
			this.panelTimeOfArrival.Controls.Add(this.panelTimeOfArrivalLimits);
			this.panelTimeOfArrival.Controls.Add(this.checkBoxTimeOfArrivalAuto);
			componentResourceManager.ApplyResources(this.panelTimeOfArrival, "panelTimeOfArrival");
			this.panelTimeOfArrival.Name = "panelTimeOfArrival";
			// 
			// dividerLabelTimeOfArrival
			// 
			this.dividerLabelTimeOfArrival.AutoSize = false;
			this.dividerLabelTimeOfArrival.LineLengthRatio = 0;
			componentResourceManager.ApplyResources(this.dividerLabelTimeOfArrival, "dividerLabelTimeOfArrival");
			this.dividerLabelTimeOfArrival.Bordered = System.Windows.Forms.Border3DStyle.Etched;
			this.dividerLabelTimeOfArrival.Name = "dividerLabelTimeOfArrival";
			// 
			// panelTimeOfArrivalLimits
			// 
			this.panelTimeOfArrivalLimits.Controls.Add(this.numericUpDownTimeOfArrivalUpperDelay);
			this.panelTimeOfArrivalLimits.Controls.Add(this.label10);
			this.panelTimeOfArrivalLimits.Controls.Add(this.numericUpDownTimeOfArrivalLowerLimit);
			this.panelTimeOfArrivalLimits.Controls.Add(this.label2);
			this.panelTimeOfArrivalLimits.Controls.Add(this.numericUpDownTimeOfArrivalUpperLimit);
			this.panelTimeOfArrivalLimits.Controls.Add(this.label9);
			componentResourceManager.ApplyResources(this.panelTimeOfArrivalLimits, "panelTimeOfArrivalLimits");
			this.panelTimeOfArrivalLimits.Name = "panelTimeOfArrivalLimits";
			// 
			// numericUpDownTimeOfArrivalUpperDelay
			// 
			componentResourceManager.ApplyResources(this.numericUpDownTimeOfArrivalUpperDelay, "numericUpDownTimeOfArrivalUpperDelay");
			this.numericUpDownTimeOfArrivalUpperDelay.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.numericUpDownTimeOfArrivalUpperDelay.Name = "numericUpDownTimeOfArrivalUpperDelay";
			// 
			// label10
			// 
			componentResourceManager.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// numericUpDownTimeOfArrivalLowerLimit
			// 
			componentResourceManager.ApplyResources(this.numericUpDownTimeOfArrivalLowerLimit, "numericUpDownTimeOfArrivalLowerLimit");
			this.numericUpDownTimeOfArrivalLowerLimit.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
			this.numericUpDownTimeOfArrivalLowerLimit.Minimum = new decimal(new int[] {
            200,
            0,
            0,
            -2147483648});
			this.numericUpDownTimeOfArrivalLowerLimit.Name = "numericUpDownTimeOfArrivalLowerLimit";
			// 
			// label2
			// 
			componentResourceManager.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// numericUpDownTimeOfArrivalUpperLimit
			// 
			componentResourceManager.ApplyResources(this.numericUpDownTimeOfArrivalUpperLimit, "numericUpDownTimeOfArrivalUpperLimit");
			this.numericUpDownTimeOfArrivalUpperLimit.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
			this.numericUpDownTimeOfArrivalUpperLimit.Minimum = new decimal(new int[] {
            200,
            0,
            0,
            -2147483648});
			this.numericUpDownTimeOfArrivalUpperLimit.Name = "numericUpDownTimeOfArrivalUpperLimit";
			// 
			// label9
			// 
			componentResourceManager.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// checkBoxTimeOfArrivalAuto
			// 
			componentResourceManager.ApplyResources(this.checkBoxTimeOfArrivalAuto, "checkBoxTimeOfArrivalAuto");
			this.checkBoxTimeOfArrivalAuto.Name = "checkBoxTimeOfArrivalAuto";
			this.checkBoxTimeOfArrivalAuto.UseVisualStyleBackColor = true;
			this.checkBoxTimeOfArrivalAuto.CheckedChanged += new System.EventHandler(this.TimeOfArrivalAutoCheckedChanged);
			// 
			// panelViewOptions
			// 
			componentResourceManager.ApplyResources(this.panelViewOptions, "panelViewOptions");
			this.panelViewOptions.Controls.Add(this.checkBoxNonSelectedSources);
			this.panelViewOptions.Controls.Add(this.checkBoxRiggingDimensions);
			this.panelViewOptions.Controls.Add(this.dividerLabelRigging);
			this.panelViewOptions.Controls.Add(this.checkBoxSoundSourcesIncludeRearwardZones);
			this.panelViewOptions.Controls.Add(this.checkBoxShowSideLevelLines);
			this.panelViewOptions.Controls.Add(this.checkBoxShowSideOriginIndicator);
			this.panelViewOptions.Controls.Add(this.checkBoxShowTopOriginIndicator);
			this.panelViewOptions.Controls.Add(this.checkBoxShowSideRuler);
			this.panelViewOptions.Controls.Add(this.checkBoxSynchronizeSideviewWithLevelview);
			this.panelViewOptions.Controls.Add(this.checkBoxAreCoverageAreasVisible);
			this.panelViewOptions.Controls.Add(this.dividerLabelSideview);
			this.panelViewOptions.Controls.Add(this.checkBoxShowTopRuler);
			this.panelViewOptions.Controls.Add(this.dividerLabelViewOptions);
			this.panelViewOptions.Controls.Add(this.checkBoxDisableSideViewAudienceAreaFrontBackIndicators);
			this.panelViewOptions.Name = "panelViewOptions";
			// 
			// checkBoxNonSelectedSources
			// 
			componentResourceManager.ApplyResources(this.checkBoxNonSelectedSources, "checkBoxNonSelectedSources");
			this.checkBoxNonSelectedSources.Name = "checkBoxNonSelectedSources";
			this.checkBoxNonSelectedSources.UseVisualStyleBackColor = true;
			// 
			// checkBoxRiggingDimensions
			// 
			componentResourceManager.ApplyResources(this.checkBoxRiggingDimensions, "checkBoxRiggingDimensions");
			this.checkBoxRiggingDimensions.Name = "checkBoxRiggingDimensions";
			this.checkBoxRiggingDimensions.UseVisualStyleBackColor = true;
			// 
			// dividerLabelRigging
			// 
			this.dividerLabelRigging.AutoSize = false;
			this.dividerLabelRigging.LineLengthRatio = 10;
			componentResourceManager.ApplyResources(this.dividerLabelRigging, "dividerLabelRigging");
			this.dividerLabelRigging.Bordered = System.Windows.Forms.Border3DStyle.Etched;
			this.dividerLabelRigging.Name = "dividerLabelRigging";
			// 
			// checkBoxSoundSourcesIncludeRearwardZones
			// 
			componentResourceManager.ApplyResources(this.checkBoxSoundSourcesIncludeRearwardZones, "checkBoxSoundSourcesIncludeRearwardZones");
			this.checkBoxSoundSourcesIncludeRearwardZones.Name = "checkBoxSoundSourcesIncludeRearwardZones";
			this.checkBoxSoundSourcesIncludeRearwardZones.UseVisualStyleBackColor = true;
			// 
			// checkBoxShowSideLevelLines
			// 
			componentResourceManager.ApplyResources(this.checkBoxShowSideLevelLines, "checkBoxShowSideLevelLines");
			this.checkBoxShowSideLevelLines.Name = "checkBoxShowSideLevelLines";
			this.checkBoxShowSideLevelLines.UseVisualStyleBackColor = true;
			// 
			// checkBoxShowSideOriginIndicator
			// 
			componentResourceManager.ApplyResources(this.checkBoxShowSideOriginIndicator, "checkBoxShowSideOriginIndicator");
			this.checkBoxShowSideOriginIndicator.Name = "checkBoxShowSideOriginIndicator";
			this.checkBoxShowSideOriginIndicator.UseVisualStyleBackColor = true;
			// 
			// checkBoxShowTopOriginIndicator
			// 
			componentResourceManager.ApplyResources(this.checkBoxShowTopOriginIndicator, "checkBoxShowTopOriginIndicator");
			this.checkBoxShowTopOriginIndicator.Name = "checkBoxShowTopOriginIndicator";
			this.checkBoxShowTopOriginIndicator.UseVisualStyleBackColor = true;
			// 
			// checkBoxShowSideRuler
			// 
			componentResourceManager.ApplyResources(this.checkBoxShowSideRuler, "checkBoxShowSideRuler");
			this.checkBoxShowSideRuler.Name = "checkBoxShowSideRuler";
			this.checkBoxShowSideRuler.UseVisualStyleBackColor = true;
			// 
			// checkBoxSynchronizeSideviewWithLevelview
			// 
			componentResourceManager.ApplyResources(this.checkBoxSynchronizeSideviewWithLevelview, "checkBoxSynchronizeSideviewWithLevelview");
			this.checkBoxSynchronizeSideviewWithLevelview.Name = "checkBoxSynchronizeSideviewWithLevelview";
			this.checkBoxSynchronizeSideviewWithLevelview.UseVisualStyleBackColor = true;
			// 
			// checkBoxAreCoverageAreasVisible
			// 
			componentResourceManager.ApplyResources(this.checkBoxAreCoverageAreasVisible, "checkBoxAreCoverageAreasVisible");
			this.checkBoxAreCoverageAreasVisible.Name = "checkBoxAreCoverageAreasVisible";
			this.checkBoxAreCoverageAreasVisible.UseVisualStyleBackColor = true;
			// 
			// dividerLabelSideview
			// 
			this.dividerLabelSideview.AutoSize = false;
			this.dividerLabelSideview.LineLengthRatio = 10;
			componentResourceManager.ApplyResources(this.dividerLabelSideview, "dividerLabelSideview");
			this.dividerLabelSideview.Bordered = System.Windows.Forms.Border3DStyle.Etched;
			this.dividerLabelSideview.Name = "dividerLabelSideview";
			// 
			// checkBoxShowTopRuler
			// 
			componentResourceManager.ApplyResources(this.checkBoxShowTopRuler, "checkBoxShowTopRuler");
			this.checkBoxShowTopRuler.Name = "checkBoxShowTopRuler";
			this.checkBoxShowTopRuler.UseVisualStyleBackColor = true;
			// 
			// dividerLabelViewOptions
			// 
			this.dividerLabelViewOptions.AutoSize = false;
			this.dividerLabelViewOptions.LineLengthRatio = 10;
			componentResourceManager.ApplyResources(this.dividerLabelViewOptions, "dividerLabelViewOptions");
			this.dividerLabelViewOptions.Bordered = System.Windows.Forms.Border3DStyle.Etched;
			this.dividerLabelViewOptions.Name = "dividerLabelViewOptions";
			// 
			// checkBoxDisableSideViewAudienceAreaFrontBackIndicators
			// 
			componentResourceManager.ApplyResources(this.checkBoxDisableSideViewAudienceAreaFrontBackIndicators, "checkBoxDisableSideViewAudienceAreaFrontBackIndicators");
			this.checkBoxDisableSideViewAudienceAreaFrontBackIndicators.Name = "checkBoxDisableSideViewAudienceAreaFrontBackIndicators";
			this.checkBoxDisableSideViewAudienceAreaFrontBackIndicators.UseVisualStyleBackColor = true;
			// 
			// FormOptions
			// 
			this.folderBrowserDialog.ShowNewFolderButton = false;
			this.AcceptButton = this.buttonOK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.buttonCancel;
			componentResourceManager.ApplyResources(this, "$this");
			this.Controls.Add(this.subpanels);
			this.Controls.Add(this.dividerLabel1);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.treeViewPanelSelection);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormOptions";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.FormOptionsLoad);
			this.subpanels.ResumeLayout(false);
			this.panelEnvironment.ResumeLayout(false);
			this.panelEnvironment.PerformLayout();
			this.panelCalculationParameters.ResumeLayout(false);
			this.panelCalculationParameters.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			this.panelGridAndSnapping.ResumeLayout(false);
			this.panelGridSuboptions.ResumeLayout(false);
			this.panelGridSuboptions.PerformLayout();
			this.groupBoxOrientationSnapping.ResumeLayout(false);
			this.groupBoxOrientationSnapping.PerformLayout();
			this.groupBoxSnappingPosition.ResumeLayout(false);
			this.groupBoxSnappingPosition.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownGridSizeManual)).EndInit();
			this.panelGridMain.ResumeLayout(false);
			this.panelGridMain.PerformLayout();
			this.panelMappingScaling.ResumeLayout(false);
			this.groupBoxMappingScaleSNRatio.ResumeLayout(false);
			this.groupBoxMappingScaleSNRatio.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLowerLimitSNRatio)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownUpperLimitSNRatio)).EndInit();
			this.groupBoxMappingScaleDirectSPL.ResumeLayout(false);
			this.groupBoxMappingScaleDirectSPL.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLowerLimitDirectSPL)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownUpperLimitDirectSPL)).EndInit();
			this.panelLevelView.ResumeLayout(false);
			this.panelLevelView.PerformLayout();
			this.panelLevelLimits.ResumeLayout(false);
			this.panelLevelLimits.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLevelsLower)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLevelsUpper)).EndInit();
			this.panelFrequencyResponse.ResumeLayout(false);
			this.panelFrequencyResponse.PerformLayout();
			this.panelFreqRespScaleLimits.ResumeLayout(false);
			this.groupBoxFrequencyResponseRelative.ResumeLayout(false);
			this.groupBoxFrequencyResponseRelative.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownFreqRespRelLower)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownFreqRespRelUpper)).EndInit();
			this.groupBoxFrequencyResponseAbsolute.ResumeLayout(false);
			this.groupBoxFrequencyResponseAbsolute.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownFreqRespAbsLower)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownFreqRespAbsUpper)).EndInit();
			this.panelTimeOfArrival.ResumeLayout(false);
			this.panelTimeOfArrival.PerformLayout();
			this.panelTimeOfArrivalLimits.ResumeLayout(false);
			this.panelTimeOfArrivalLimits.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeOfArrivalUpperDelay)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeOfArrivalLowerLimit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeOfArrivalUpperLimit)).EndInit();
			this.panelViewOptions.ResumeLayout(false);
			this.panelViewOptions.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		#endregion
	}
}
