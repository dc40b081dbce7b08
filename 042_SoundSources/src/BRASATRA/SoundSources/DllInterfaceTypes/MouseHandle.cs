using System;

namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  /// <summary>
  /// Mouse handle properties base class.
  /// </summary>
  [Serializable]
  public class MouseHandleProperties
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public MouseHandleProperties()
    {

    }
  }

  /// <summary>
  /// Point properties of a mouse handle.
  /// </summary>
  [Serializable]
  public class MouseHandlePropertiesPoint : MouseHandleProperties
  {
    /// <summary>
    /// Coordinates in m. Only the constructor can set them when the point is fixed.
    /// </summary>
    double _x, _y;
    /// <summary>
    /// Set only by the constructor, so a handle cannot change between fixed and free once created.
    /// </summary>
    bool _fixedPoint;
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="x">X coordinate in m.</param>
    /// <param name="y">Y coordinate in m.</param>
    /// <param name="fixedPoint">Is point coordinate fixed (true) or may be changed by GUI (false).</param>
    public MouseHandlePropertiesPoint(double x, double y, bool fixedPoint)
      : base()
    {
      _x = x;
      _y = y;
      _fixedPoint = fixedPoint;
    }

    /// <summary>
    /// Gets or sets X coordinate in m
    /// </summary>
    public double X
    {
      get
      {
        return _x;
      }
      set
      {
        // A fixed point ignores the assignment without raising an error, so after X = 5 on a fixed
        // point X still returns the old value.
        if (!_fixedPoint) _x = value;
      }
    }
    /// <summary>
    /// Gets or sets Y coordinate in m
    /// </summary>
    public double Y
    {
      get
      {
        return _y;
      }
      set
      {
        if (!_fixedPoint) _y = value;
      }
    }
    /// <summary>
    /// Gets if point coordinate is fixed (true) or may be changed by GUI (false).
    /// </summary>
    public bool FixedPoint
    {
      get
      {
        return _fixedPoint;
      }
    }
  }

  /// <summary>
  /// Line properties of a mouse handle.
  /// </summary>
  [Serializable]
  public class MouseHandlePropertiesLine : MouseHandleProperties
  {
    /// <summary>
    /// No normalisation is done: an angle such as 370 or -10 degrees and a negative beam width are
    /// stored as given.
    /// </summary>
    double _startX, _startY, _angleDegrees, _beamWidthDegrees;
    /// <summary>
    /// Each lock guards only its own setter; StartX and StartY are read-only whatever these flags
    /// say.
    /// </summary>
    bool _fixedAngle, _fixedBeamWidth;
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="startX">X coordinate of start point in m.</param>
    /// <param name="startY">Y coordinate of start point in m.</param>
    /// <param name="angleDegrees">Horizontal angle in degrees.</param>
    /// <param name="fixedAngle">Is angle fixed (true) or may be changed by GUI (false).</param>
    public MouseHandlePropertiesLine(double startX, double startY, double angleDegrees, bool fixedAngle)
      : this(startX, startY, angleDegrees, fixedAngle, 0, false)
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="startX">X coordinate of start point in m.</param>
    /// <param name="startY">Y coordinate of start point in m.</param>
    /// <param name="angleDegrees">Horizontal angle in degrees.</param>
    /// <param name="fixedAngle">Is angle fixed (true) or may be changed by GUI (false).</param>
    /// <param name="beamWidthDegrees">Beam width in degrees.</param>
    /// <param name="fixedBeamWidth">Is beam width fixed (true) or may be changed by GUI (false).</param>
    public MouseHandlePropertiesLine(double startX, double startY, double angleDegrees, bool fixedAngle,
      double beamWidthDegrees, bool fixedBeamWidth)
      : base()
    {
      _startX = startX;
      _startY = startY;
      _angleDegrees = angleDegrees;
      _fixedAngle = fixedAngle;
      _beamWidthDegrees = beamWidthDegrees;
      _fixedBeamWidth = fixedBeamWidth;
    }

    /// <summary>
    /// Gets the X coordinate of the startpoint of the line.
    /// </summary>
    public double StartX
    {
      get
      {
        return _startX;
      }
    }
    /// <summary>
    /// Gets the Y coordinate of the startpoint of the line.
    /// </summary>
    public double StartY
    {
      get
      {
        return _startY;
      }
    }
    /// <summary>
    /// Gets or sets the horizontal angle in degrees.
    /// </summary>
    public double AngleDegrees
    {
      get
      {
        return _angleDegrees;
      }
      set
      {
        // A locked angle is kept unchanged without any signal, so the caller has to compare before
        // and after to see whether the change applied.
        if (!_fixedAngle) _angleDegrees = value;
      }
    }
    /// <summary>
    /// Gets or sets the beam width in degrees.
    /// </summary>
    public double BeamWidthDegrees
    {
      get
      {
        return _beamWidthDegrees;
      }
      set
      {
        // Setting the beam width on a locked handle is silently ignored, just like the angle.
        if (!_fixedBeamWidth) _beamWidthDegrees = value;
      }
    }
    /// <summary>
    /// Gets if angle is fixed (true) or may be changed by GUI (false).
    /// </summary>
    public bool FixedAngle
    {
      get
      {
        return _fixedAngle;
      }
    }
    /// <summary>
    /// Gets if beam width is fixed (true) or may be changed by GUI (false).
    /// </summary>
    public bool FixedBeamWidth
    {
      get
      {
        return _fixedBeamWidth;
      }
    }
  }

  /// <summary>
  /// Line segment properties of a mouse handle.
  /// </summary>
  [Serializable]
  public class MouseHandlePropertiesLineSegment : MouseHandlePropertiesLine
  {
    /// <summary>
    /// Distance along AngleDegrees from the start point in m. The end point is derived, for example
    /// start (1, 2), angle 0 degrees and distance 3 m give end (4, 2) if 0 degrees points along +x.
    /// </summary>
    private double _endPointDistance;
    private bool _fixedEndPoint;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="startX">X coordinate of start point in m.</param>
    /// <param name="startY">Y coordinate of start point in m.</param>
    /// <param name="angleDegrees">Horizontal angle in degrees.</param>
    /// <param name="fixedAngle">Is angle fixed (true) or may be changed by GUI (false).</param>
    /// <param name="endPointDistance">Distance of end point from start point in m.</param>
    /// <param name="fixedEndPoint">Is end point fixed (true) or may be changed by GUI (false).</param>
    /// <param name="beamWidthDegrees">Beam width in degrees.</param>
    /// <param name="fixedBeamWidth">Is beam width fixed (true) or may be changed by GUI (false).</param>
    public MouseHandlePropertiesLineSegment(double startX, double startY, double angleDegrees, bool fixedAngle,
      double endPointDistance, bool fixedEndPoint, double beamWidthDegrees, bool fixedBeamWidth)
      : base(startX, startY, angleDegrees, fixedAngle, beamWidthDegrees, fixedBeamWidth)
    {
      _endPointDistance = endPointDistance;
      _fixedEndPoint = fixedEndPoint;
    }

    /// <summary>
    /// Constructor for MouseHandlePropertiesLineSegment with default for beam.
    /// </summary>
    public MouseHandlePropertiesLineSegment(double startX, double startY, double angleDegrees, bool fixedAngle,
      double endPointDistance, bool fixedEndPoint)
      : this(startX, startY, angleDegrees, fixedAngle, endPointDistance, fixedEndPoint, 0, true)
    {

    }

    /// <summary>
    /// Gets if end point is fixed (true) or may be changed by GUI (false).
    /// </summary>
    public bool FixedEndPoint
    {
      get
      {
        return _fixedEndPoint;
      }
    }
    /// <summary>
    /// Gets or sets the end point distance from the start point in m.
    /// </summary>
    public double EndPointDistance
    {
      get
      {
        return _endPointDistance;
      }
      set
      {
        // A fixed end point ignores the assignment without an error. The angle can still change
        // while the distance is locked, so the end point can still move around the start point.
        if (!_fixedEndPoint) _endPointDistance = value;
      }
    }
  }
}
