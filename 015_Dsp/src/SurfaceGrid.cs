/*
 * Holds a grid of heights and turns each height into the radius of a vertex on a sphere-like
 * surface. Rows are spread around the vertical axis and columns run from one pole to the other.
 * Vertices are rebuilt only when the heights change or Invalidate is called. Receive builds them
 * if needed, then passes each vertex's components to an Euler rotation.
 */
using System;
namespace s3
{
public class SurfaceGrid:IReceiver
{
	private double[,] heights;
	private Point3D[,] vertices;
	private bool dirty=true;
	// Access functions
	protected internal double[,] Heights
	{
		get {return heights;}
		set {heights=value; dirty=true;}
	}
	protected internal Point3D[,] Vertices
	{
		get {return vertices;}
		set {vertices=value;}
	}
	protected internal SurfaceGrid()
	{

	}
	// Constructors
	public SurfaceGrid(int rows, int columns)
	{
		heights=new double[rows,columns];
	}
	// Height Functions
	public void SetHeight(int row, int column, double value)
	{
		heights[row,column]=value;
		dirty=true;
	}
	public void CopyHeights(out double[,] copy)
	{
		// Cloning a double array copies its values, so the caller can change the copy freely.
		copy=(double[,])heights.Clone();
	}
	public double MaxHeight()
	{
		int rows = heights.GetLength(0);
		int columns = heights.GetLength(1);
		// Starts from [0,0], so a grid with no rows or no columns throws IndexOutOfRangeException;
		// MinHeight works the same way.
		double  result = heights[0,0];
		for(int row=0; row<rows; row++)
		{
			for(int column=0; column<columns; column++)
			{
				if(heights[row,column]>result)
				{
					result=heights[row,column];
				}
			}
		}
		return result;
	}
	public double MinHeight()
	{
		int rows = heights.GetLength(0);
		int columns = heights.GetLength(1);
		double  result = heights[0,0];
		for(int row=0; row<rows; row++)
		{
			for(int column=0; column<columns; column++)
			{
				if(heights[row,column]<result)
				{
					result=heights[row,column];
				}
			}
		}
		return result;
	}
	public void Normalize(double top, double range)
	{
		int rows = heights.GetLength(0);
		int columns = heights.GetLength(1);
		// Per cell, values below top minus range clamp to 0 and top maps to 1, the same as
		// PolarCurve.Normalize.
		double  floor = top-range;
		for(int row=0; row<rows; row++)
		{
			for(int column=0; column<columns; column++)
			{
				if(heights[row,column]<floor)
				{
					heights[row,column]=floor;
				}
				heights[row,column]=(heights[row,column]-floor)/range;
			}
		}
		dirty=true;
	}
	public void Remap(double sourceHigh, double sourceLow,
						double targetHigh, double targetLow,
						bool clampHigh, bool clampLow)
	{
		int rows = heights.GetLength(0);
		int columns = heights.GetLength(1);
		double  sourceSpan = sourceHigh-sourceLow;
		double  targetSpan = targetHigh-targetLow;
		double  scale = targetSpan/sourceSpan;
		for(int row=0; row<rows; row++)
		{
			for(int column=0; column<columns; column++)
			{
				heights[row,column]=(heights[row,column]-sourceLow)*scale+targetLow;
				if(clampHigh && heights[row,column]>targetHigh)
				{
					heights[row,column]=targetHigh;
				}
				if(clampLow && heights[row,column]<targetLow)
				{
					heights[row,column]=targetLow;
				}
			}
		}
		dirty=true;
	}
	// Create spherical coords
	protected internal void BuildVertices()
	{
		if(!dirty)
		{
			return;
		}
		int rows = heights.GetLength(0);
		int columns = heights.GetLength(1);
		vertices=new Point3D[rows,columns];
		for(int row=0; row<rows; row++)
		{
			for(int column=0; column<columns; column++)
			{
				vertices[row,column]=new Point3D();
				// Theta steps over a full turn without repeating 0, while phi runs from 0 to pi
				// inclusive. Column 0 gives y = -radius and the last column gives y = +radius. For
				// example, with 4 rows and 3 columns, row 1, column 1 is (0,0,radius).
				double theta = row*2*Math.PI/rows;
				double phi = column*Math.PI/(columns-1);
				double radius = heights[row,column];
				vertices[row,column][0]=radius*Math.Cos(theta)*Math.Sin(phi);
				vertices[row,column][1]=-radius*Math.Cos(phi);
				vertices[row,column][2]=radius*Math.Sin(theta)*Math.Sin(phi);
			}
		}
		dirty=false;
	}
	/// <summary>
	/// Makes the next Receive rebuild the vertices from the heights, replacing whatever the current
	/// vertices hold.
	/// </summary>
	public void Invalidate()
	{
		dirty=true;
	}
	public void Receive(Vector3 rotation)
	{
		BuildVertices();
		int rows = heights.GetLength(0);
		int columns = heights.GetLength(1);
		EulerRotation rotator = new EulerRotation(rotation.ToArray());
		for(int row=0; row<rows; row++)
		{
			for(int column=0; column<columns; column++)
			{
				rotator.Rotate(vertices[row,column].GetComponents(),true);
			}
		}
	}
}
}
