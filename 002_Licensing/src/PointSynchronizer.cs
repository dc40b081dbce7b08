/*
 * Keeps a layout engine's frame offset on the projected origin of a source. SyncTarget maps the 3D
 * zero point through the source's Inverse, projects it onto the plane and writes the 2D result to
 * Frame.Offset. It runs once in the constructor and again on every source change or projection
 * move until Dispose removes both handlers.
 */
namespace Licensing
{
	using System.ComponentModel.Composition;
	using System;


	class PointSynchronizer : IDisposable
	{
		private readonly Paths.LayoutEngine target;
		private readonly IPositionable projection;
		private readonly Paths.PositionOrientation2 source;


		public PointSynchronizer(
			Paths.PositionOrientation2 source,
			IPositionable projection,
			Paths.LayoutEngine target)
		{
			Validation.ArgumentGuard.ThrowIfNullNamed((object)source, nameof(source));
			Validation.ArgumentGuard.ThrowIfNullNamed((object)projection, nameof(projection));
			Validation.ArgumentGuard.ThrowIfNullNamed((object)target, nameof(target));
			this.source = source;
			this.target = target;
			this.projection = projection;
			this.source.Changed += this.SyncTarget;
			this.projection.Moved += this.SyncTarget;
			// Synchronized once at construction so the offset is correct before any event fires.
			this.SyncTarget();
		}

		public void Dispose()
		{
			this.source.Changed -= this.SyncTarget;
			this.projection.Moved -= this.SyncTarget;
		}

		public void SyncTarget()
		{
			EventRunner.Point3D point = this.source.Inverse(EventRunner.Point3D.Zero());
			EventRunner.Point2D screenPoint = this.projection.Location.ProjectToPlane(point);
			this.target.Frame.Offset = screenPoint;
		}
	}
}
