/*
 * Two-way binding between a sub-array document model and its editor view. The constructor checks
 * its arguments and loads every view field from the model. It then creates a configuration editor
 * controller, which is shown in the view only when the configuration has multiple element groups,
 * and subscribes to view edits, model status changes, unit and offset changes and the expert-mode
 * setting. Model change names map to Show methods that refresh view fields, and view edit names
 * map to Apply methods that write the model, each followed by undoRedoHandler.Start. Positions
 * cross between model and view through OffsetTracker on X and Y. Dispose removes every
 * subscription and disposes the configuration editor.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BRASATRA.Focus.Model;

namespace Licensing
{
	internal class SubArrayEditorController : IScanner, System.IDisposable
	{
		private readonly IDocumentModel subArray;
		
		private readonly Persistence2.IWorker undoRedoHandler;
		
		private readonly IValueCalculator spacingCalculator;

		private readonly s4fgi.ISubArrayEditorView view;

		private readonly IHandleScope inputConfigurationsEditor;
		
		public SubArrayEditorController(s4fgi.ISubArrayEditorViewFactory guiFactory, IDocumentModel subArray, IHandleFactory controllerFactory, IConfigProvider configProvider, Persistence2.IWorker undoRedoHandler, IValueCalculator spacingCalculator, IVisibilityToggle choiceChecker)
		{
			// A null argument throws before the view is created or any event is attached.
			Validation.ArgumentGuard.ThrowIfNullNamed(guiFactory, "guiFactory");
			Validation.ArgumentGuard.ThrowIfNullNamed(subArray, "subArray");
			Validation.ArgumentGuard.ThrowIfNullNamed(controllerFactory, "inputConfigurationsEditorControllerFactory");
			Validation.ArgumentGuard.ThrowIfNullNamed(configProvider, "inputConfigurationsFactory");
			Validation.ArgumentGuard.ThrowIfNullNamed(undoRedoHandler, "undoRedoHandler");
			Validation.ArgumentGuard.ThrowIfNullNamed(spacingCalculator, "approxFrequencyLimitOfLinearSubArray");
			Validation.ArgumentGuard.ThrowIfNullNamed(choiceChecker, "inputConfigurationHasAnyChoices");

			this.subArray = subArray;
			this.undoRedoHandler = undoRedoHandler;
			this.spacingCalculator = spacingCalculator;

			view = guiFactory.CreateView();

			// The view is filled before view events are subscribed, so loading triggers no Apply
			// method.
			LoadAll();

			ISelectionTracker configuration = configProvider.GetConfig(subArray);
			inputConfigurationsEditor = controllerFactory.CreateController(configuration);

			if (choiceChecker.HasMultipleElementGroups(configuration))
			{
				view.SetConfigurationEditor(inputConfigurationsEditor.SelectedValue);
			}

			view.PropertyEdited += OnViewPropertyChanged;
			this.subArray.StatusChanged += OnModelPropertyChanged;

			Persistence2.Units.UnitSystemChanged += OnUnitsChanged;
			// An offset change goes through the "Position" model path, so the displayed position
			// is recomputed with the new offset.
			Persistence2.OffsetTracker.OffsetChanged += RefreshPosition;

			MainForm.Settings2.PropertyChanged += OnSettingsPropertyChanged;
		}

		public void Dispose()
		{
			view.PropertyEdited -= OnViewPropertyChanged;
			subArray.StatusChanged -= OnModelPropertyChanged;

			Persistence2.Units.UnitSystemChanged -= OnUnitsChanged;
			Persistence2.OffsetTracker.OffsetChanged -= RefreshPosition;

			MainForm.Settings2.PropertyChanged -= OnSettingsPropertyChanged;

			inputConfigurationsEditor.Dispose();
		}

		public IDocumentModel SubArray
		{
			get
			{
				return subArray;
			}
		}

		public object GetView()
		{
			return view;
		}

		private void RefreshPosition()
		{
			OnModelPropertyChanged("Position");
		}

		private void OnUnitsChanged(bool value)
		{
			// Model values are untouched; only the element list and the displayed lengths are
			// refreshed.
			UpdatePoints();

			view.RefreshLengths();
		}

		private static EventRunner.Point3D ToDisplayUnits(EventRunner.Point3D position)
		{
			// X and Y go through OffsetTracker, and Z is copied unchanged; FromDisplayUnits
			// performs the opposite calls.
			double x = Persistence2.OffsetTracker.SubtractOffsetX(position.X);
			double y = Persistence2.OffsetTracker.SubtractOffsetY(position.Y);

			return new EventRunner.Point3D(x, y, position.Z);
		}

		private static EventRunner.Point3D FromDisplayUnits(EventRunner.Point3D position)
		{
			double x = Persistence2.OffsetTracker.AddOffsetX(position.X);
			double y = Persistence2.OffsetTracker.AddOffsetY(position.Y);

			return new EventRunner.Point3D(x, y, position.Z);
		}

		private void LoadAll()
		{
			view.SetExpertMode(MainForm.Settings2.ExpertMode);

			view.SetTitle(subArray.Title);

			view.Label = subArray.Name;

			// Enabled selects jxpd and its absence selects jxpe; ApplySetupType maps back to true
			// only for jxpd.
			view.SetupType = subArray.Enabled ? s4fgi.SetupType.jxpd : s4fgi.SetupType.jxpe;
			view.Position = ToDisplayUnits(subArray.Value2);

			view.HorizontalAngle = subArray.Weight;

			view.BoxCount = subArray.Rank;
			view.CoverageAngle = subArray.Gain;

			view.Spacing = subArray.Offset;

			view.SetFrequencyLimit(spacingCalculator.ComputeElementSpacing(subArray));

			// Total width is spacing times the number of gaps: Offset 0.5 with Rank 5 gives 0.5 ×
			// 4 = 2.
			view.TotalWidth = subArray.Offset * (subArray.Rank - 1);

			view.Stack = subArray.StackCount;

			UpdatePoints();

			view.RefreshLengths();
		}

		private void OnModelPropertyChanged(string propertyName)
		{
			// The map is rebuilt on each call; a name not listed makes the indexer throw
			// KeyNotFoundException, and "GlobalDelay" only rebuilds the points.
			var handlers = new Dictionary<string, System.Action>
			              {
				              {
					              "Position", ShowPosition
				              }, {
					              "HorAngle", ShowHorizontalAngle
				              }, {
					              "BoxCount", ShowBoxCount
				              }, {
					              "OpeningAngle", ShowOpeningAngle
				              }, {
					              "Centered", ShowCentered
				              }, {
					              "Spacing", ShowSpacing
				              }, {
					              "Stack", ShowStack
				              }, {
					              "GlobalDelay", UpdatePoints
				              }
			              };

			handlers[propertyName]();
		}

		private void OnViewPropertyChanged(string propertyName)
		{
			var handlers = new Dictionary<string, System.Action>
			              {
				              {
					              "Label", ApplyLabel
				              }, {
					              "Position", ApplyPosition
				              }, {
					              "HorAngle", ApplyHorizontalAngle
				              }, {
					              "SetupType", ApplySetupType
				              }, {
					              "BoxCount", ApplyBoxCount
				              }, {
					              "CoverageAngle", ApplyCoverageAngle
				              }, {
					              "Spacing", ApplySpacing
				              }, {
					              "TotalWidth", ApplyTotalWidth
				              }, {
					              "Stack", ApplyStack
				              }
			              };

			// The Apply method runs first and Start follows; an unknown name throws before Start
			// is reached.
			handlers[propertyName]();

			undoRedoHandler.Start();
		}

		private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ExpertMode")
			{
				view.SetExpertMode(MainForm.Settings2.ExpertMode);
			}
		}

		private void UpdatePoints()
		{
			List<s4fgi.PointBase> result = new List<s4fgi.PointBase>();

			var points = subArray.Positions;
			var distances = subArray.Angles;
			var xpos = subArray.Angle;
			// Positions and Angles are paired up to the shorter list, numbered from 1, and the
			// last value adds Angle to each entry; 3 positions and 2 angles give elements 1 and 2.
			for (int i = 0; i < System.Math.Min(points.Count, distances.Count); i++)
			{
                result.Add(new LevelSetting(i + 1, points[i], distances[i], distances[i] + xpos));
			}

			view.SetElements(result);
		}

		private void ShowPosition()
		{
			view.Position = ToDisplayUnits(subArray.Value2);
		}

		private void ShowHorizontalAngle()
		{
			view.HorizontalAngle = subArray.Weight;
		}

		/// <summary>
		/// Total width depends on Rank, so a box count change refreshes it as well.
		/// </summary>
		private void ShowBoxCount()
		{
			view.BoxCount = subArray.Rank;

			view.TotalWidth = subArray.Offset * (subArray.Rank - 1);

			UpdatePoints();
		}

		private void ShowOpeningAngle()
		{
			view.CoverageAngle = subArray.Gain;

			UpdatePoints();
		}

		private void ShowCentered()
		{
			view.SetupType = subArray.Enabled ? s4fgi.SetupType.jxpd : s4fgi.SetupType.jxpe;

			UpdatePoints();
		}

		private void ShowSpacing()
		{
			view.Spacing = subArray.Offset;

			view.TotalWidth = subArray.Offset * (subArray.Rank - 1);

			// The frequency limit is derived from the spacing, so it is recomputed whenever the
			// spacing changes.
			view.SetFrequencyLimit(spacingCalculator.ComputeElementSpacing(subArray));

			UpdatePoints();
		}

		private void ShowStack()
		{
			view.Stack = subArray.StackCount;

			UpdatePoints();
		}

		private void ApplyLabel()
		{
			subArray.Name = view.Label;
		}

		private void ApplyPosition()
		{
			subArray.Value2 = FromDisplayUnits(view.Position);
		}

		private void ApplyHorizontalAngle()
		{
			subArray.Weight = view.HorizontalAngle;
		}

		private void ApplySetupType()
		{
			subArray.Enabled = view.SetupType == s4fgi.SetupType.jxpd;
		}

		private void ApplyBoxCount()
		{
			subArray.Rank = view.BoxCount;
		}

		private void ApplyCoverageAngle()
		{
			subArray.Gain = view.CoverageAngle;
		}

		private void ApplySpacing()
		{
			subArray.Offset = view.Spacing;
		}

		private void ApplyTotalWidth()
		{
			// With one box there is no gap to divide by, so the view's width is reset to 0 and the
			// model is left as it is.
			if (subArray.Rank == 1)
			{
				view.TotalWidth = 0;

				return;
			}

			// Spacing is the width divided by the gap count: width 6 with Rank 4 gives Offset 2.
			subArray.Offset = view.TotalWidth / (subArray.Rank - 1);
		}

		private void ApplyStack()
		{
			subArray.StackCount = view.Stack;
		}
	}
}
