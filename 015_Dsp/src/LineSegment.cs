/*
 * Two endpoints that Receive rotates with an Euler rotation and Visit translates by an offset.
 */
namespace s3
{
public class LineSegment:IVisitor, IReceiver
{
	private const int endpointTotal = 2;
	private Point3D[] endpoints=new Point3D[endpointTotal];
	protected internal int EndpointCount
	{
		get {return endpointTotal;}
	}
	protected internal Point3D[] Endpoints
	{
		get {return endpoints;}
		set {endpoints=value;}
	}
	public LineSegment(double length)
	{
		// Halving centers the segment on the origin along x; length 4 gives endpoints (2,0,0) and
		// (-2,0,0).
		length *= 0.5;
		endpoints[0]=new Point3D(length ,0 ,0);
		endpoints[1]=new Point3D(-length ,0 ,0);
	}
	public LineSegment(Point3D start, Point3D end)
	{
		endpoints[0]=start.Clone();
		endpoints[1]=end.Clone();
	}
	public void Receive(Vector3 rotation)
	{
		EulerRotation rotator = new EulerRotation(rotation.ToArray());
		for(int index=0; index<endpointTotal; index++)
		{
			// The rotation works on a coordinate array, so the result is written back as a new
			// Point3D.
			double[] coords = endpoints[index].ToArray();
			rotator.Rotate(coords,true);
			endpoints[index]=new Point3D(coords[0] ,coords[1] ,coords[2]);
		}
	}
	public void Visit(Point3D offset)
	{
		for(int index=0; index<endpointTotal; index++)
		{
			endpoints[index]=endpoints[index]+offset;
		}
	}
}
}
