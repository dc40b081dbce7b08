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
		/// Each point is passed to the rotation as a fresh ToArray copy. Whether the stored points
		/// change depends on ToArray and Rotate, which are not shown here.
		/// </summary>
		public void Receive (Vector3 angles) {
			EulerRotation rotation = new EulerRotation(angles.ToArray());
			
			rotation.Rotate(origin.ToArray(), true);
			rotation.Rotate(xAxis.ToArray(), true);
			rotation.Rotate(yAxis.ToArray(), true);
			rotation.Rotate(zAxis.ToArray(), true);
		}

		private Point3D origin = new Point3D(0.0, 0.0, 0.0);
		
		private Point3D xAxis = new Point3D(1.0, 0.0, 0.0);
		
		private Point3D yAxis = new Point3D(0.0, 1.0, 0.0);
		
		private Point3D zAxis = new Point3D(0.0, 0.0, 1.0);
	}
}
