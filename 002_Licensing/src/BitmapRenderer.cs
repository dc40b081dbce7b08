/*
 * Renders a filter bank into a new white bitmap of the requested size by drawing it through a
 * temporary filter panel built from the current services and theme; the caller owns the returned
 * bitmap.
 */
using System;
using System.Drawing;

namespace Licensing   {

internal class BitmapRenderer   {

private readonly s4gvm.FilterBank pathSource;


public BitmapRenderer(s4gvm.FilterBank source)   {
pathSource = source ;  } //Sub New


public System.Drawing.Bitmap RenderBitmap(int width,int height)   {
using (var panel = new s4gveq.FilterPanel(pathSource, ServiceLocator.GetUnitSettings(), ServiceLocator.GetCurrent(), ThemeManager.CurrentTheme, new s4gveq.FilterDefaults(), null, false))   {
var bitmap = new Bitmap(width, height) ;
try   {
using (var graphics = Graphics.FromImage(bitmap))   {
graphics.Clear(Color.FromArgb(255, 255, 255)) ;
panel.Draw(graphics, width, height, ThemeManager.CurrentTheme) ;  }  }
catch (Exception) {
// On failure the bitmap is disposed before rethrowing, so it is not leaked.
bitmap.Dispose() ;
throw ;  }
return bitmap ;  }  }  } //Function

} //ns
