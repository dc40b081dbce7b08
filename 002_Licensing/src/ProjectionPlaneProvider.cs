/*
 * Supplies one projection plane per provider instance, created on first read. Every later read
 * returns the same object.
 */
namespace Licensing
{
	using System;
	using System.ComponentModel.Composition;
	using s4dr;
	using s4dti;
	using global::Geometry;


	[Export]
	internal class ProjectionPlaneProvider : IKeyProvider
	{
		#region Properties & Indexers
		public IPositionable ProjectionPlane
		{
			get
			{
				if (this.projectionPlane == null)
				{
					projectionPlane = new ProjectionPlane();
				}
				return this.projectionPlane;
			}
		}

		private IPositionable projectionPlane;
		#endregion
	}


	internal class ProjectionPlane : IPositionable
	{

        public ProjectionPlane()
        {
            // Location is assigned only here and its setter is private, so it does not change
            // after construction and this class never raises Moved.
            Location = new PlaneWithCoordinateSystem(new Plane(new s4co.Point3D(0, 0, -1), 0), new s4co.Point3D(0, 0, 0), new s4co.Point3D(1, 0, 0), new s4co.Point3D(0, 1, 0));
        }
        public PlaneWithCoordinateSystem Location { get; private set; }

		public event Action Moved;
	}
}
