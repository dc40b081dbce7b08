/*
 * Draws one dark gray line per sample of a connector, and only while that connector is the dragged
 * selection. The constructor validates its inputs, starts hidden, applies the current selection
 * once and then follows ValueChanged. A matching value rebuilds the lines and shows them, and any
 * other value hides them. Each line is rotated about the connector center, clipped against the
 * barriers in unmapped coordinates and mapped back before it is stored. Dispose releases the
 * projection and the selection subscription.
 */
namespace Licensing
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using System.ComponentModel.Composition;
	using System.Runtime.CompilerServices;
	using System.Xml.Schema;

	class ConnectorVisual : s4dtd.VisualBase, IDocumentSession, IBackground
	{
		private readonly IFrameEntry connector;
		private readonly IValueHolder3 draggedSelection;
		private readonly IProjectionModel projectionPlane;
		private readonly Paths.LayoutEngine local;
		private readonly IEventSource barriers;
		private readonly int layer;
		private readonly s4dti.IPaint lineColor = new s4dti.SolidColorPaint(Color.DarkGray);

		private readonly IList<s4dtg.IDrawable> segments = new List<s4dtg.IDrawable>();

		public ConnectorVisual(
			IFrameEntry connector,
			IValueHolder3 draggedSelection,
			IProjectionModel projectionPlane,
			Paths.LayoutEngine local,
			IEventSource barriers,
			int layer)
		{
			ConnectorVisual.ValidateArguments(connector, draggedSelection, projectionPlane, barriers);
			this.PointUnit = (s4dtg.Alignment2)0;
			this.IsVisible = false;
			this.connector = connector;
			this.draggedSelection = draggedSelection;
			this.projectionPlane = projectionPlane;
			this.local = local;
			this.barriers = barriers;
			this.layer = layer;
			// Applied before subscribing so a connector that is already being dragged when the
			// visual is created gets drawn at once.
			this.OnDraggedSelectionChanged(draggedSelection.Value);
			draggedSelection.ValueChanged += this.OnDraggedSelectionChanged;
		}

		private static void ValidateArguments(
			IFrameEntry connector,
			IValueHolder3 draggedSelection,
			IPositionable projectionPlane,
			IEventSource barriers)
		{
			if (connector == null)
			{
				throw new ArgumentNullException(nameof(connector));
			}
			if (draggedSelection == null)
			{
				throw new ArgumentNullException(nameof(draggedSelection));
			}
			if (projectionPlane == null)
			{
				throw new ArgumentNullException(nameof(projectionPlane));
			}
			if (barriers == null)
			{
				throw new ArgumentNullException(nameof(barriers));
			}
		}

		public override int Depth => this.layer;

		public override ICollection<s4dtg.IDrawable> Lines => this.segments;
		public override s4dtg.Alignment2 LineWidthUnit => (s4dtg.Alignment2)2;
		public IFrameEntry Connector => this.connector;

		/// <summary>
		/// Disposes the projection it was given. The factory in this document creates a separate
		/// SourceProjection for each visual, so each visual owns its own.
		/// </summary>
		public void Dispose()
		{
			this.projectionPlane.Dispose();
			this.draggedSelection.ValueChanged -= this.OnDraggedSelectionChanged;
		}

		private void OnDraggedSelectionChanged(object selected)
		{
			// Uses reference comparison against an object, so only this exact connector instance
			// matches. Null or any other value hides the visual without rebuilding.
			if (this.Connector != selected)
			{
				this.IsVisible = false;
				return;
			}
			this.Rebuild();
			this.IsVisible = true;
		}

		private void Rebuild()
		{
			// Clears the old segments first so repeated rebuilds replace the lines instead of
			// accumulating them.
			this.segments.Clear();
			var source = this.Connector.Parent;
			var origin = this.projectionPlane.Location.ProjectToPlane(source.Body.Inverse(source.Origin));
			// The projected direction is multiplied by 100 to make a long unclipped line, which
			// the barrier clamp below may shorten.
			var extent = this.projectionPlane.Location.ProjectToPlane(Paths.ShapeExtensions.GetDirectionFromOrigin(source.Body, source.Extent)) * 100;
			var center = this.projectionPlane.Location.ProjectToPlane(this.Connector.Center.Position.Origin);
			// Both ends are made relative to the connector center so the rotation turns them about
			// that center. The center is added back after rotating.
			var start = origin - center;
			var end = origin + extent - center;

			// Each angle is a sample's second item minus the connector's Scale. For example, a
			// sample value of 30 with a Scale of 10 rotates the line by -20.
			var angles = this.Connector.Samples.Select( x => x.Item2 - this.Connector.Scale);
			foreach (var angle in angles)
			{
				var first = GeometryExtensions2.Rotate(start, -angle) + center;
				var second = GeometryExtensions2.Rotate(end, -angle) + center;
				// The ends are unmapped before clamping against the barriers and mapped back
				// afterwards, so the clamp works in the engine's unmapped coordinates.
				first = this.local.WorldMapping().Unmap(first);
				second = this.local.WorldMapping().Unmap(second);
				var segment = new Paths.Interval(first, second);
				segment = PointSnapExtensions.ClampToSegments(this.barriers, segment);
				first = this.local.WorldMapping().Map(segment.Start);
				second = this.local.WorldMapping().Map(segment.End);
				var line = new s4dtd.LineShape(new[] { first, second }, this.lineColor) { Width = 1d };
				segments.Add(line);
			}
			// Raised once after all lines are built, not once per line.
			this.OnContentChanged();
		}
	}
}
