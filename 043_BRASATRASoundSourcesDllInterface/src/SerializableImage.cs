using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace BRASATRA.SoundSources.DllInterfaceTypes
{
    /// <summary>
    /// Keeps the picture as bitmap-encoded bytes in a field, so the object serializes without
    /// relying on the Image type itself.
    /// </summary>
    [Serializable]
    public class SerializableImage
    {
      private byte[] _imageData;
      
      public SerializableImage(Image i)
      {
        // The image must not be null: the setter calls Save on it.
        Image = i;
      }
      public Image Image
      {
        set
        {
          using (MemoryStream ms = new MemoryStream())
          {
            // Bmp encoding always stores the pixel data, whatever format the source image had.
            value.Save(ms, ImageFormat.Bmp);
            _imageData = ms.ToArray();
          }  
        }
        get
        {
          using (MemoryStream ms = new MemoryStream(_imageData))
          {
            // Each read decodes a new Bitmap from the stored bytes, so callers get a separate
            // object every time. The decoded bitmap is copied so the result does not depend on the stream.
            using (Bitmap decoded = new Bitmap(ms))
            {
              return new Bitmap(decoded);
            }
          }
        }
      }
    }
}
