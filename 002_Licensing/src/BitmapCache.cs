using System.Collections.Generic;
using System.Drawing;

namespace Licensing
{
  /// <summary>
  /// A class to store rendered bitmaps for reproduction in GUI.
  /// </summary>
  class BitmapCache
  {

    /// <summary>
    /// Keyed by shape model; this class neither disposes nor evicts the bitmaps.
    /// </summary>
    private Dictionary<IShapeModel, Bitmap> bitmaps;

    public BitmapCache()
    {
      this.Bitmaps = new Dictionary<IShapeModel, Bitmap>();
    }

    public Dictionary<IShapeModel, Bitmap> Bitmaps
    {
      get { return bitmaps; }
      private set { bitmaps = value; }
    }
  }
}
