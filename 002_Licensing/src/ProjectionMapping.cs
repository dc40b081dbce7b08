/*
 * Tracks a scope's line geometry and position and serves as the projection that AreaPointsMapper
 * reads. Update copies the plane, rebuilds the bounds from the position and then calls
 * Invalidated, which defaults to Pause. It runs in the constructor and again on the Changed event
 * of either the scope or its position. Dispose detaches both handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Geometry;
using S4.Core;
using Point3D = S4.Core.Point3D;
using S4.Core.Data.Objects;
using BRASATRA.ObjectModel.Interfaces;

namespace Licensing
{
	internal class ProjectionMapping : Agents.DataObject, IStreamMapper, Agents.IWorkItem, IDisposable
	{
		public ProjectionMapping(IScope2 scope) : base(DataObjectType.AsyncStream)
		{
			// Invalidated must be assigned before the first Update, because Update calls it.
			this.Invalidated = new System.Action(delegate()
			{
				this.Pause();
			});
			this.scope = scope;
			this.Update();
			this.scope.Changed += this.Update;
			this.scope.Position.Changed += this.Update;
		}

		private PlaneWithCoordinateSystem Plane
		{
			get
			{
				return this.plane;
			}
			set
			{
				this.plane = value;
			}
		}

		public AnchorFrame Projection
		{
			get
			{
				return this.projection;
			}
			private set
			{
				this.projection = value;
			}
		}

		private void Update()
		{
			this.Plane = this.scope.LineGeometry;
			this.Projection = new ViewBounds(this.scope.Position);
			this.Invalidated();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public System.Action Invalidated
		{
			get
			{
				return this.invalidated;
			}
			set
			{
				this.invalidated = value;
			}
		}

		private Point3D ToWorld(Point2D point)
		{
			return this.Plane.ToWorldPoint(point);
		}

		public void Dispose()
		{
			this.scope.Changed -= this.Update;
			this.scope.Position.Changed -= this.Update;
		}

		public IEnumerable<PlacementResult> TransformPoints(IEnumerable<Point2D> points)
		{
			// The query is lazy, so ToWorld uses the plane current at enumeration time. The
			// distance is always 0.0, so AreaPointsMapper's limit removes no point unless the
			// limit is negative.
			return from point in points
			select new PlacementResult(this.ToWorld(point), 0.0);
		}

		private readonly IScope2 scope;

		private PlaneWithCoordinateSystem plane;

		private AnchorFrame projection;

		private System.Action invalidated;
	}
}
