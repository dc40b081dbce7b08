/*
 * Holds one GraphicsPath, created on first access and then returned to every caller of SharedPath.
 */
using System.Drawing.Drawing2D;

namespace Licensing
{
    internal static class PathCache
  {
    private static GraphicsPath sharedPath;

    internal static GraphicsPath SharedPath
    {
      get
      {
        if (PathCache.sharedPath == null)
          PathCache.sharedPath = new GraphicsPath();
        return PathCache.sharedPath;
      }
    }
  }
}
