/*
 * Stores a three-component double vector in a fixed array and reads or writes it as three
 * consecutive doubles, in x, y, z order, through the IBinaryReader and IBinaryWriter interfaces.
 */
namespace s3
{
	public class Vector3  : IReadable, IWritable
	{
		public Vector3()
		{
		}
		private readonly double[] elements=new double[3];
		#region Constructors
		/// <summary>
		/// Copies only data[0] to data[2]; a shorter array throws and extra entries are ignored.
		/// </summary>
		public Vector3(double[] data)
		{
			elements[0]=data[0];
			elements[1]=data[1];
			elements[2]=data[2];
		}
		public Vector3(double x,double y,double z)
		{
			elements[0]  =  x;
			elements[1]  =  y;
			elements[2]  =  z;
		}
		#endregion
		#region Copy
		/// <summary>
		/// The array constructor copies the three values, so the clone has its own backing array.
		/// </summary>
		public Vector3 Clone()
		{
			return new Vector3(elements);
		}
		#endregion
		#region Get & Set operations
		public double this[int iIndex]
		{
			get => elements[iIndex];
            set => elements[iIndex]=value;
        }
		public void Set(double x,double y,double z)
		{
			elements[0]=x;
			elements[1]=y;
			elements[2]=z;
		}
		public double[] ToArray()
		{
			return new double[]{elements[0],elements[1],elements[2]};
		}
		/// <summary>
		/// Unlike ToArray, this returns the live backing array, so writes to it change the vector.
		/// </summary>
		public double[] Elements()
		{
			return elements;
		}
		#endregion


		#region Xgraph operations

		/// <summary>
		/// Reports 0 after every read.
		/// </summary>
		public int Read(IBinaryReader reader)
		{
			elements[0]=reader.ReadDouble();
			elements[1]=reader.ReadDouble();
			elements[2]=reader.ReadDouble();
			return 0;
		}
		public void Write(IBinaryWriter writer)
		{
			writer.WriteDouble(elements[0]);
			writer.WriteDouble(elements[1]);
			writer.WriteDouble(elements[2]);
		}
		#endregion
	}
}
