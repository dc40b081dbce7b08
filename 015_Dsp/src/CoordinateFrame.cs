/*
 * Holds a coordinate frame as four points: an origin and three axis tips, which start at the unit
 * vectors. It turns the whole frame when angles arrive through IReceiver. The properties hand out
 * and replace the stored point objects directly, so callers share those objects with the frame.
 */
namespace s3 {
	public class CoordinateFrame: IReceiver {
		public CoordinateFrame () {
		}
		
		protected internal Point3D Origin {
			get {
				return origin;
			}
			set {
				origin = value;
			}
		}
		
		protected internal Point3D XAxis {
			get {
				return xAxis;
			}
			set {
				xAxis = value;
			}
		}
		
		protected internal Point3D YAxis {
			get {
				return yAxis;
			}
			set {
				yAxis = value;
			}
		}
		
		protected internal Point3D ZAxis {
			get {
				return zAxis;
			}
			set {
				zAxis = value;
			}
		}
		
		/// <summary>
		/// Each point's own components are rotated in place.
		/// </summary>
		public void Receive (Vector3 angles) {
			// Each call builds a rotation from the angles and applies it to components that
			// earlier calls already rotated, so successive calls compound.
			EulerRotation rotation = new EulerRotation(angles.ToArray());
			
			rotation.Rotate(origin.GetComponents(), true);
			rotation.Rotate(xAxis.GetComponents(), true);
			rotation.Rotate(yAxis.GetComponents(), true);
			rotation.Rotate(zAxis.GetComponents(), true);
		}

		private Point3D origin = new Point3D(0.0, 0.0, 0.0);
		
		private Point3D xAxis = new Point3D(1.0, 0.0, 0.0);
		
		private Point3D yAxis = new Point3D(0.0, 1.0, 0.0);
		
		private Point3D zAxis = new Point3D(0.0, 0.0, 1.0);
	}
}
