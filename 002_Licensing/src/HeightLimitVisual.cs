/*
 * Draws a filled rectangle with two vertical outline edges for the selected model, shown only
 * while that model's height-limit status is playing. A selection change disposes the previous
 * status and detaches the layout handler. It then finds the model whose Tag equals the selection,
 * obtains a fresh status from the evaluator and subscribes to its events. Update rebuilds geometry
 * only when a model is selected and the visual is active. Status changes either toggle activation
 * or just recolor the area, and a theme change reloads the three colors and rebuilds.
 */
namespace Licensing
{
	using System.ComponentModel.Composition;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	sealed class HeightLimitVisual : s4dtd.VisualBase
	{
		private readonly IObservableSeries<IPanelModel> models;
		private readonly IPositionable projection;
		private readonly IIntMap layer;
		private readonly IEvaluator heightLimitsFactory;
		private readonly s4dti.ThemeManager themeManager;
		private s4dti.IPaint violatedColor;
		private s4dti.IPaint satisfiedColor;
		private s4dti.IPaint outlineColor;
		private s4dtg.IAreaShape[] shapes = new s4dtg.IAreaShape[0];
		private ICollection<s4dtg.IDrawable> outlines = new s4dtg.IDrawable[0];
		private IPanelModel selectedModel;
		private IVoiceStatus heightLimits;
		private s4dtd.ArcShape area;
		private bool isActive;

		public HeightLimitVisual(
			IValueHolder3 selection,
			IObservableSeries<IPanelModel> models,
			IPositionable projection,
			IIntMap layer, 
			IEvaluator heightLimitsFactory,
			s4dti.ThemeManager themeManager)
		{
			this.PointUnit = (s4dtg.Alignment2)0;
			Validation.ArgumentGuard.ThrowIfNullNamed((object)selection, "selection");
			Validation.ArgumentGuard.ThrowIfNullNamed((object)models, "models");
			Validation.ArgumentGuard.ThrowIfNullNamed((object)projection, "projection");
			Validation.ArgumentGuard.ThrowIfNullNamed((object)layer, "layer");
			Validation.ArgumentGuard.ThrowIfNullNamed((object)heightLimitsFactory, "heightLimitsFactory");
			Validation.ArgumentGuard.ThrowIfNullNamed((object)themeManager, "themeManager");
			this.models = models;
			this.projection = projection;
			this.layer = layer;
			this.heightLimitsFactory = heightLimitsFactory;
			this.themeManager = themeManager;
			// Projection moves rebuild the rectangle because its x range comes from bounds
			// computed with the projection location.
			this.projection.Moved += this.Update;
			selection.ValueChanged += this.OnSelectionChanged;
			this.themeManager.ThemeChanged += this.OnThemeChanged;
			this.LoadColors();
			this.IsVisible = false;
			this.isActive = false;
			// Runs last, after the colors are loaded and the visual is hidden, so a selection that
			// exists at construction can activate the visual immediately.
			this.OnSelectionChanged(selection.Value);
		}

		private void LoadColors()
		{
			this.violatedColor = this.themeManager.GetColor("HeightLimitViolated");
			this.satisfiedColor = this.themeManager.GetColor("HeightLimitSatisfied");
			this.outlineColor = this.themeManager.GetColor("HeightLimitOutline");
		}

		private void OnThemeChanged()
		{
			this.LoadColors();
			this.Update();
		}

		public override s4dtg.Alignment2 LineWidthUnit => (s4dtg.Alignment2)2;

		public override ICollection<s4dtg.IAreaShape> Areas => this.shapes;

		public override ICollection<s4dtg.IDrawable> Lines => this.outlines;

		public override int Depth => this.layer.Dimension400;

		private void OnSelectionChanged(object selectedObject)
		{
			if (this.heightLimits != null)
			{
				this.heightLimits.Dispose();
			}
			if (this.selectedModel != null)
			{
				this.selectedModel.Layout.Changed -= this.Update;
			}
			if (this.IsUnknown(selectedObject))
			{
				this.Deactivate();
				return;
			}
			// Single throws if several models share the same Tag. Having no match is already ruled
			// out by the IsUnknown check above.
			this.selectedModel = this.models.Items.Single(model => model.Tag == selectedObject);
			this.selectedModel.Layout.Changed += this.Update;
			// A new status object is computed on every selection of a known model, and the
			// previous one was disposed at the top of this method.
			this.heightLimits = this.heightLimitsFactory.Compute(this.selectedModel);
			this.heightLimits.Ended += this.Update;
			this.heightLimits.Started += this.Update;
			this.heightLimits.PlayingChanged += this.OnPlayingChanged;
			this.heightLimits.StoppedChanged += this.UpdateAreaColor;
			this.heightLimits.PausedChanged += this.UpdateAreaColor;
			// The subscriptions above are made even when the status is not playing, so a later
			// PlayingChanged can still activate the visual.
			if (!this.heightLimits.IsPlaying)
			{
				this.Deactivate();
				return;
			}
			this.Activate();
		}

		private bool IsUnknown(object selectedObject) => !this.models.Items.Any( model => model.Tag == selectedObject);

		private void OnPlayingChanged()
		{
			if (this.heightLimits.IsPlaying)
			{
				this.Activate();
				return;
			}
			this.Deactivate();
		}

		private void Activate()
		{
			// The flag is set before Update because Update returns early while inactive.
			// Visibility is set afterwards so the shapes already exist when shown.
			this.isActive = true;
			this.Update();
			this.IsVisible = true;
		}

		private void Deactivate()
		{
			// Existing shapes are kept; only the flag and visibility change, so Update stops
			// rebuilding until the visual is activated again.
			this.isActive = false;
			this.IsVisible = false;
		}

		private void UpdateAreaColor()
		{
			// Recolors the existing area in place without recomputing its geometry. It does
			// nothing until BuildArea has created an area.
			if (this.area == null)
			{
				return;
			}
			if (this.heightLimits.IsStopped || this.heightLimits.IsPaused)
			{
				// The area was already built here, since the check above returns until Update builds it.
				this.area.Color = this.violatedColor;
			}
			else
			{
				this.area.Color = this.satisfiedColor;
			}
			this.OnContentChanged();
		}

		private void Update()
		{
			if (this.selectedModel == null)
			{
				return;
			}
			if (!this.isActive)
			{
				return;
			}
			// The range is computed once and shared by outlines and area, and a single content
			// change is raised for both.
			var range = this.ComputeRange();
			this.BuildOutlines(range);
			this.BuildArea(range);
			this.OnContentChanged();
		}

		private void BuildArea(Paths.ViewBounds range)
		{
			// Stopped or paused means violated and anything else means satisfied, the same rule
			// UpdateAreaColor applies.
			var color = this.heightLimits.IsPaused || this.heightLimits.IsStopped ? this.violatedColor : this.satisfiedColor;
			// The corners min, (max X, min Y), max and (min X, max Y) trace the rectangle once
			// around.
			this.area = new s4dtd.ArcShape(color, new Paths.PathGeometry(new EventRunner.Point2D[] { range.Min, new EventRunner.Point2D(range.Max.X, range.Min.Y), range.Max, new EventRunner.Point2D(range.Min.X, range.Max.Y) }));
			this.shapes = new s4dtg.IAreaShape[] {this.area};
		}

		private void BuildOutlines(Paths.ViewBounds range)
		{
			// Only the right edge at Max.X and the left edge at Min.X are outlined; the top and
			// bottom edges have no line.
			this.outlines = new s4dtd.LineShape[]
			{
				new s4dtd.LineShape(new EventRunner.Point2D[] { new EventRunner.Point2D(range.Max.X, range.Min.Y), range.Max }, this.outlineColor, 1, (s4dtg.FillMode)0, (s4dtg.LineEnd)0),
				new s4dtd.LineShape(new EventRunner.Point2D[] { range.Min, new EventRunner.Point2D(range.Min.X, range.Max.Y) }, this.outlineColor, 1, (s4dtg.FillMode)0, (s4dtg.LineEnd)0)
			};
		}

		private Paths.ViewBounds ComputeRange()
		{
			var bounds = BoundsCalculator.ComputeBounds(this.selectedModel, this.projection.Location);
			double left = bounds.Min.X;
			// defines the lower limit of the local coordinate system.
			double lower = double.IsNegativeInfinity(this.heightLimits.Duration) ? -1E3 : this.heightLimits.Duration;
			var right = bounds.Max.X;
			// defines the upper limit of the local coordinate system.
			double upper = double.IsPositiveInfinity(this.heightLimits.Position) ? 1E3 : this.heightLimits.Position;
			// For example, bounds spanning x 2 to 5, a Duration of negative infinity and a
			// Position of 12 give corners (2, -1000) and (5, 12).
			return new Paths.ViewBounds(new EventRunner.Point2D(left, lower), new EventRunner.Point2D(right, upper));
		}
	}
}
