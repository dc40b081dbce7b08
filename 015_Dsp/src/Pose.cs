/*
 * Holds a position and rotation angles, reads and writes them in the order position then rotation,
 * and deep-copies both in Duplicate. RelativeTo subtracts the reference position, then rotates the
 * position components by the reference's transposed matrix and combines the angles with it.
 * ComposeWith rotates with the untransposed matrix first and adds the reference position
 * afterwards, the reverse order.
 */
namespace s3
{
public class Pose : IReadable, IWritable
{
private Point3D position=new Point3D();
private Vector3 rotation=new Vector3();

public Pose() {} // konstr

public Pose Duplicate() // copy konstr
{
	var poseCopy=new Pose();
	poseCopy.Position=position.Clone();
	poseCopy.Rotation=rotation.Clone();
	return poseCopy;
}
public Point3D Position
{
	get
	{
		return position;
	}
	set
	{
		position=value;
	}
}
public Vector3 Rotation
{
	get
	{
		return rotation;
	}
	set
	{
		rotation=value;
	}
}

public int Read(IBinaryReader reader)
{
	position.Read(reader);
	rotation.Read(reader);
	// Always reports 0, whatever the reads do.
	return 0;
}

public void Write(IBinaryWriter writer)
{
	position.Write(writer);
	rotation.Write(writer);
}

public void RelativeTo(Pose reference)
{
	int i;
	EulerRotation rotator=new EulerRotation();
	rotator.SetAngles(reference.Rotation[0],reference.Rotation[1],reference.Rotation[2]);
	for(i=0; i<=2; i++)
	{
		position[i]=position[i]-reference.Position[i];
	}
	rotator.Rotate(position.GetComponents(),true);
	rotator.RotateInverse(rotation.Elements(),true);
}

public void ComposeWith(Pose reference)
{
	int i;
	EulerRotation rotator=new EulerRotation();
	rotator.SetAngles(reference.Rotation[0],reference.Rotation[1],reference.Rotation[2]);
	rotator.Rotate(position.GetComponents(),false);
	for(i=0; i<=2; i++)
	{
		position[i]=position[i]+reference.Position[i];
	}
	rotator.RotateInverse(rotation.Elements(),false);
}
}
}
