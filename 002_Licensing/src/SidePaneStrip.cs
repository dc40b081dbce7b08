/*
 * Pane strip that shows a theme image's qslo as its thumbnail and tracks a highlight state as a
 * color variant. Setting HighlightState maps 0 to qdpt and any other value to qdpv, and repaints
 * only when the variant changes. Reading it gives 0 for qdpt and 1 otherwise.
 */
using System.Drawing;
using System.Windows.Forms;
using s4dti;

namespace Licensing
{
    internal sealed  class SidePaneStrip : PaneStripBase
  {
    private readonly ThemeImage image;
    private s4dr.ColorVariant variant;

    public SidePaneStrip(ThemeImage image)
    {
      this.image = image;
    }

    public int HighlightState
    {
      get
      {
        if (variant != s4dr.ColorVariant.qdpt)
          return 1;
        return 0;
      }
      set
      {
        s4dr.ColorVariant newVariant = value == 0 ? s4dr.ColorVariant.qdpt : s4dr.ColorVariant.qdpv;
        if (newVariant == variant)
          return;
        variant = newVariant;
        Invalidate();
      }
    }

    public override System.Drawing.Image Thumbnail
    {
      get
      {
        return image.qslo;
      }
    }
  }
  

}
