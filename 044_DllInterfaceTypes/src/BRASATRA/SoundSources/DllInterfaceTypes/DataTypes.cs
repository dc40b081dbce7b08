using System;

namespace BRASATRA.SoundSources.DllInterfaceTypes
{
	/// <summary>
	/// Immutable table cell: every field is set only by a constructor and exposed read-only, so a
	/// changed cell must be built anew.
	/// </summary>
	[Serializable]
	public struct Cell
	{
		private int _rowPos;
		private int _colPos;
		private int _mergeRight;
		private int _mergeDown;
		private string _content;
		private CellType _cellType;

		/// <summary>
		/// Builds an unmerged cell of type Default, so both merge counts start at zero.
		/// </summary>
		public Cell(string content, int row, int column)
		{
			_rowPos = row;
			_colPos = column;
			_content = content;
			_mergeDown = 0;
			_mergeRight = 0;
			_cellType = CellType.Default;
		}

		/// <summary>
		/// Builds an unmerged cell with an explicit type; the merge counts stay zero.
		/// </summary>
		public Cell(string content, CellType type, int row, int column)
		{
			_rowPos = row;
			_colPos = column;
			_content = content;
			_mergeDown = 0;
			_mergeRight = 0;
			_cellType = type;
		}

		/// <summary>
		/// Merge counts are stored exactly as given, with no check against the table size or for
		/// negative values.
		/// </summary>
		public Cell(string content, CellType type, int row, int column, int mergeRight, int mergeDown)
		{
			_rowPos = row;
			_colPos = column;
			_content = content;
			_mergeDown = mergeDown;
			_mergeRight = mergeRight;
			_cellType = type;
		}

		public int RowPosition
		{
			get { return _rowPos; }
		}

		public int ColumnPosition
		{
			get { return _colPos; }
		}

		public int MergeRight
		{
			get { return _mergeRight; }
		}

		public int MergeDown
		{
			get { return _mergeDown; }
		}

		public string Content
		{
			get { return _content; }
		}

		public CellType CellType
		{
			get { return _cellType; }
		}
	}

	/// <summary>
	/// Immutable; the default value is the origin (0, 0, 0).
	/// </summary>
	[Serializable]
	/// <summary>
	/// Type to represent a position or a direction in 3d space in a coordinate system owner dependant                /// </summary>
	public struct Vector3
	{
		private double _x, _y, _z;

		/// <summary>
		/// Initializes a new instance of the <see cref="Vector3"/> structure.
		/// </summary>
		/// <param name="x">X coordinate</param>
		/// <param name="y">Y coordinate</param>
		/// <param name="z">Z coordinate</param>
		public Vector3(double x, double y, double z)
		{
			_x = x;
			_y = y;
			_z = z;
		}

		public double X
		{
			get { return _x; }
		}

		public double Y
		{
			get { return _y; }
		}

		public double Z
		{
			get { return _z; }
		}
	}

	/// <summary>
	/// A default Orientation has a zero axis and a zero angle.
	/// </summary>
	[Serializable]
	/// <summary>
	/// Type to represent the rotation from rotating a body around R axis by Angle radiant.
	/// </summary>
	public struct Orientation
	{
		private Vector3 _rotationAxis;
		private double _rotationAngle;

		/// <summary>
		/// Initializes a new instance of the <see cref="Orientation"/> structure.
		/// </summary>
		/// <param name="rotationAxis">The rotation axis (R).</param>
		/// <param name="rotationAngle">The rotation angle.</param>
		public Orientation(Vector3 rotationAxis, double rotationAngle)
		{
			_rotationAxis = rotationAxis;
			_rotationAngle = rotationAngle;
		}

		public Vector3 RotationAxis
		{
			get { return _rotationAxis; }
		}

		public double RotationAngle
		{
			get { return _rotationAngle; }
		}
	}
}
