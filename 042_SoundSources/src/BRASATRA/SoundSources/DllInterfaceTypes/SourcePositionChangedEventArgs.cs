using System;

namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  /// <summary>
  /// Arguments for source position changed event.
  /// </summary>
  [Serializable]
  public class SourcePositionChangedEventArgs : EventArgs
  {
    /// <summary>
    /// New position in local source coordinates in m, stored as passed.
    /// </summary>
    private double _x, _y, _z;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="x">New x coordinate in m.</param>
    /// <param name="y">New y coordinate in m.</param>
    /// <param name="z">New z coordinate in m.</param>
    public SourcePositionChangedEventArgs(double x, double y, double z)
    {
      _x = x;
      _y = y;
      _z = z;
    }

    /// <summary>
    /// Gets new x coordinate in m.
    /// </summary>
    public double X
    {
      get
      {
        return _x;
      }
    }

    /// <summary>
    /// Gets new y coordinate in m.
    /// </summary>
    public double Y
    {
      get
      {
        return _y;
      }
    }

    /// <summary>
    /// Gets new z coordinate in m.
    /// </summary>
    public double Z
    {
      get
      {
        return _z;
      }
    }
  }
}
