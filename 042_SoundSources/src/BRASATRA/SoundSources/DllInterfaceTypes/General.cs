using System;
using System.Text;

namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  /// <summary>
  /// Arguments for source label changed event.
  /// </summary>
  [Serializable]
  public class SourceLabelChangedEventArgs : EventArgs
  {
    /// <summary>
    /// May be null or empty, since the constructor takes the string as passed.
    /// </summary>
    private string _label;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="newLabel">New label of the source.</param>
    public SourceLabelChangedEventArgs(string newLabel)
    {
      _label = newLabel;
    }

    /// <summary>
    /// Gets the new label of this source.
    /// </summary>
    public string Label
    {
      get
      {
        return _label;
      }
    }
  }

  /// <summary>
  /// Arguments for source orientation changed event.
  /// </summary>
  [Serializable]
  public class SourceOrientationChangedEventArgs : EventArgs
  {
    /// <summary>
    /// Stored exactly as passed: no range check or normalisation, so a handler may see any real
    /// value in rad, including negative values.
    /// </summary>
    private double _horRad, _verRad, _rotRad;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="horRad">New horizontal rotation in rad.</param>
    /// <param name="verRad">New vertical rotation in rad.</param>
    /// <param name="rotRad">New rotation in rad.</param>
    public SourceOrientationChangedEventArgs(double horRad, double verRad, double rotRad)
    {
      _horRad = horRad;
      _verRad = verRad;
      _rotRad = rotRad;
    }

    /// <summary>
    /// Gets new horizontal rotation in rad.
    /// </summary>
    public double Hor
    {
      get
      {
        return _horRad;
      }
    }

    /// <summary>
    /// Gets new vertical rotation in rad.
    /// </summary>
    public double Ver
    {
      get
      {
        return _verRad;
      }
    }

    /// <summary>
    /// Gets new rotation in rad.
    /// </summary>
    public double Rot
    {
      get
      {
        return _rotRad;
      }
    }
  }

  /// <summary>
  /// Arguments for output mouse handle changed event.
  /// </summary>
  [Serializable]
  public class MouseHandlesChangedEventArgs : EventArgs
  {
    /// <summary>
    /// Not checked against a handle count here, so a handler has to range-check it before using it
    /// as an index.
    /// </summary>
    private int _handleIndex;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="handleIndex">Index of the handle that has changed.</param>
    public MouseHandlesChangedEventArgs(int handleIndex)
    {
      _handleIndex = handleIndex;
    }

    /// <summary>
    /// Gets index of the handle that has changed.
    /// </summary>
    public int HandleIndex
    {
      get
      {
        return _handleIndex;
      }
    }
  }

  /// <summary>
  /// Arguments for GLL configuration changed event.
  /// </summary>
  [Serializable]
  public class GllConfigurationChangedEventArgs : EventArgs
  {
    /// <summary>
    /// Held by reference, not copied: a handler that changes these bytes changes what every other
    /// subscriber of the same event sees.
    /// </summary>
    private byte[] _configuration;
    private bool _finished;
    /// <summary>
    /// An opaque code passed through unchanged; this class never reads or checks it.
    /// </summary>
    private int _encoding;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="finished">True if finished.</param>
    /// <param name="c">Changed configuration data as byte[], can be <c>null</c> if not needed.</param>
    /// <param name="encoding">Encoding of LAError directly from SSManager2.</param>
    public GllConfigurationChangedEventArgs(bool finished, byte[] c, int encoding)
    {
      // No argument is validated, so any combination is possible, for example finished true with a
      // null configuration.
      _finished = finished;
      _configuration = c;
      _encoding = encoding;
    }

    /// <summary>
    /// Gets true if finished.
    /// </summary>
    public bool Finished
    {
      get
      {
        return _finished;
      }
    }

    /// <summary>
    /// Gets configuration data (optional data, can be null).
    /// </summary>
    public byte[] Configuration
    {
      get
      {
        return _configuration;
      }
    }

    /// <summary>
    /// Gets encoding of LAError directly from SSManager2.
    /// </summary>
    public int Encoding
    {
      get
      {
        return _encoding;
      }
    }
  }

}
