/*
 * Builds a report section with one page per audience zone in the document state. Each page holds a
 * heading with a summary table, a table of the zone's areas and a rendered image of the zone.
 * ReportContent drives the flow: for every zone it calls BuildSummaryTable, BuildAreaTable and
 * BuildImage. BuildImage relies on DrawZone, which renders outlines, area profiles and area labels
 * into a bitmap using the four theme paints read in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Licensing   {

internal class AudienceZoneReport : s4rep.ReportContentBase   {

private readonly s4dti.IPaint labelColor ;  //filler color
private readonly s4dti.IPaint profileOutlineColor ;  //line color
private readonly s4dti.IPaint zoneBackgroundColor ;  //AZ area color
private readonly s4dti.IPaint zoneOutlineColor ;  //Outline color
private readonly IDocumentState documentState;


/// <summary>
/// Reads the four paints from the current theme once, so the report draws with whatever theme is
/// active when it is created.
/// </summary>
public AudienceZoneReport(IDocumentState state)   {
labelColor = ThemeManager.CurrentTheme.GetColor("TopView_AudienceProfile_AreaLabelColor") ;
profileOutlineColor = ThemeManager.CurrentTheme.GetColor("TopView_AudienceProfile_OutlineColor") ;
zoneBackgroundColor = ThemeManager.CurrentTheme.GetColor("TopView_AudienceZone_BackgroundColor") ;
zoneOutlineColor = ThemeManager.CurrentTheme.GetColor("TopView_AudienceZone_OutlineColor") ;
documentState = state ;  } //Sub New


protected override System.Collections.Generic.ICollection<s4rep.ReportItem> ReportContent()   {
var content = new System.Collections.Generic.List<s4rep.ReportItem>() ;
// A page break is added before each zone's heading, including the first, so every zone starts on a
// new page; with no zones the result is an empty list.
foreach (AudienceZone zone in documentState.AudienceZones) {
content.Add(new s4rep.ReportPageBreak()) ;
var heading = new s4rep.ReportHeading() ;
heading.Title = string.Format("{0} - {1}", BRASATRA.Focus.Strings.ExportAudienceZone, zone.Label)  ;
heading.Add(BuildSummaryTable(zone))  ;
heading.Add(BuildAreaTable(zone))  ;
heading.Add(BuildImage(zone))  ;
content.Add(heading)  ;   }  //for each AZ
return content  ;   }  //function

protected override System.Collections.Generic.IEnumerable<string> Tags() {
return new System.Collections.Generic.List<string>() {"AudienceZones"} ;  }  //function


private static s4rep.ReportTable BuildSummaryTable(AudienceZone zone)   {
// Two rows by two columns, label and shape, with the left column formatted as titles.
var table = new s4rep.ReportTable(2, 2) ;
var titleCell = new s4rep.ReportCell(S4.Report.ReportModel.CellType._Title) ;
table.SetFormat(0, 0, titleCell) ;
table.SetFormat(1, 0, titleCell) ;
table.SetContent(0, 0, new s4rep.ReportCellText(BRASATRA.Focus.Strings.ExportLabel + ":")) ;
table.SetContent(0, 1, new s4rep.ReportCellText(zone.Label)) ;
table.SetContent(1, 0, new s4rep.ReportCellText(BRASATRA.Focus.Strings.ExportShape + ":")) ;
// The shape text comes from a chain of type tests checked in order; a zone matching none of the
// four types is reported as a trapezoid.
table.SetContent(1, 1, new s4rep.ReportCellText(zone is RectangleShape ? BRASATRA.Focus.Strings.ExportRectangle : zone is AnnulusSector ? BRASATRA.Focus.Strings.ExportAnnulus : zone is ArcZone ? BRASATRA.Focus.Strings.ExportArc : zone is RightTrapezoid ? BRASATRA.Focus.Strings.ExportRightTrapezoid : BRASATRA.Focus.Strings.ExportTrapezoid)) ;
return table  ;   }  //function

private s4rep.ReportImage BuildImage(AudienceZone zone)   {
var bitmap = DrawZone(zone) ;
float scale = 1 ;
float height = bitmap.Height ;
float width = bitmap.Width ;
// Portrait images are shrunk with scale = 1 / (1 + (1 - width/height)); a 1000 x 2000 bitmap has
// ratio 0.5, so scale is 1/1.5 ≈ 0.67, while landscape or square images keep scale 1.
if (width / height < 1) {
scale /= 1 + (1 - width / height)  ;  }
return new s4rep.ReportImage(bitmap, "", scale) ;  }  //function

private static s4rep.ReportTable BuildAreaTable(AudienceZone zone)   {
// Rows are collected as strings first so the table can be sized from them; the header row is
// always present, so rows[0] exists and the table has at least one row and three columns even when
// the zone has no areas.
System.Collections.Generic.List<System.Collections.Generic.List<string>> rows=new System.Collections.Generic.List<System.Collections.Generic.List<string>>() ;
//the header

System.Collections.Generic.List<string> header=new System.Collections.Generic.List<string> () ;
header.Add(BRASATRA.Focus.Strings.ExportLabel) ;
header.Add(BRASATRA.Focus.Strings.ExportLength) ;
header.Add(BRASATRA.Focus.Strings.ExportEarHeight) ;
rows.Add(header) ;
//now each area
foreach (var area in zone.Geometry.Areas) {
var row = new System.Collections.Generic.List<string>() ;
row.Add(area.Label) ;
row.Add(string.Format("{0} {1}", Units2.Units.ToImperialLength(area.Length).ToString("0.00"), Units2.Units.LengthSuffix)) ;
string heightMode ;
// EarAnchor End is reported as custom, Start as sitting, and any other value as standing.
if (area.EarAnchor == Anchor.End) {
heightMode = BRASATRA.Focus.Strings.ExportCustom ;
} else if (area.EarAnchor == Anchor.Start) {
heightMode = BRASATRA.Focus.Strings.ExportSitting ;
} else {
heightMode = BRASATRA.Focus.Strings.ExportStanding ;  }
// The third column shows area.Area run through the same length conversion and suffix as the length
// column, followed by the height mode in parentheses.
row.Add(string.Format("{0} {1} ({2})", Units2.Units.ToImperialLength(area.Area).ToString("0.00"), Units2.Units.LengthSuffix, heightMode)) ;
rows.Add(row) ;  }  //for each area
var table = new s4rep.ReportTable(rows.Count, rows[0].Count) ;
for (var i=0; i<=rows.Count - 1; ++i) {
for (var j=0; j<=rows[0].Count - 1; ++j) {
// Both the header row and the label column are formatted as titles.
if (i==0 || j==0) {
table.SetFormat(i, j, new s4rep.ReportCell(S4.Report.ReportModel.CellType._Title))  ; }
table.SetContent(i, j, new s4rep.ReportCellText(rows[i][j]))  ;  }  }  //for 1,1
return table ;  }  //function

private System.Drawing.Bitmap DrawZone(AudienceZone zone)   {
//draw profiles
var outlines = zone.BuildPaths(zone.Width, zone.Height, zone.Orientation) ;
System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath> profiles = zone.GetAreaPaths(zone.Width, zone.Height, zone.Orientation, false) ;
System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath> dashedProfiles = zone.GetAreaPaths(zone.Width, zone.Height, zone.Orientation, true) ;
// The bounds are the union of every path, so the image covers everything that is drawn.
var bounds = new RectangleF() ;
foreach (var p in outlines) {
bounds = RectangleF.Union(bounds, p.GetBounds())  ; }

foreach (var p in profiles) {
bounds = RectangleF.Union(bounds, p.GetBounds())  ; }
foreach (var p in dashedProfiles) {
bounds = RectangleF.Union(bounds, p.GetBounds())  ; }

// A minimum height of 1 keeps the vertical scale below from dividing by zero and the bitmap from
// getting zero height for flat zones.
if (bounds.Height < 1) {
bounds.Height = 1  ; }
//add relative border
RiggingOverlayRenderer.InflateBounds(ref bounds, 0.1f * bounds.Height, 0.1f * bounds.Width, 0.1f * bounds.Height, 0.1f * bounds.Width)  ;
//aspect
var bitmapWidth = 1000  ;
// The bitmap is 1000 pixels wide and its height follows the bounds' aspect ratio; below 20 pixels
// both sides are scaled up, e.g. bounds whose height is 1/100 of their width give 1000 x 10,
// factor 2, so 2000 x 20.
var bitmapHeight = (int)(bitmapWidth * bounds.Height / bounds.Width)  ;
if (bitmapHeight < 20) {
var factor = 20f / bitmapHeight  ;
bitmapWidth = (int)(bitmapWidth * factor) ;
bitmapHeight = (int)(bitmapHeight * factor)  ;  }
var bitmap = new Bitmap(bitmapWidth, bitmapHeight) ;
using (var graphics = Graphics.FromImage(bitmap)) {

var transform = new System.Drawing.Drawing2D.Matrix() ;
// Scales model units to pixels and flips y; because Translate is prepended, points are first
// shifted by -Left and -Bottom, so bounds.Bottom lands on pixel row 0 and larger y values are
// drawn higher up.
transform.Scale(bitmap.Width / bounds.Width, -bitmap.Height / bounds.Height)  ;
transform.Translate(-bounds.Left, -bounds.Bottom)  ;
graphics.Transform = transform  ;
//a thinner pen for given pixel thickness
var pixelSize = Math.Abs(1 / transform.Elements[0])  ;
transform.Dispose()  ;

graphics.SmoothingMode = SmoothingMode.HighQuality  ;
// Filling the bounds in model coordinates paints the whole bitmap white.
graphics.FillRectangle(Brushes.White, bounds)  ;
//some pens and brushes
var dashedPen = new Pen(zoneOutlineColor.Color, (float)pixelSize) ;
var pen = new Pen(zoneOutlineColor.Color, (float)pixelSize) ;
var brush = new SolidBrush(zoneBackgroundColor.Color) ;
using (dashedPen) {
dashedPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom  ;
dashedPen.DashPattern = new float[] {3, 3}  ;
using (pen) {
using (brush) {
brush.Color = zoneBackgroundColor.Color  ;
pen.Color = zoneOutlineColor.Color  ;
// Zone outlines use the configured outline width in pixels and a dashed line.
pen.Width = (float)MainForm.Settings2.TopView_AudienceZone_OutlineWidth * (float)pixelSize  ;
pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash  ;

//outline for AZ
foreach (var p in outlines) {
graphics.DrawPath(pen, p)  ;  }

pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid  ;
// profiles and dashedProfiles are indexed together, so both lists must have the same length; each
// area gets its solid path and then its dashed path in the selected profile color, and the style
// is reset to solid for the next pass.
for (var i=0; i<=profiles.Count - 1; ++i) {
pen.Color = profileOutlineColor.Fill[s4dr.HighlightState.Selected]  ;
pen.Width = (float)MainForm.Settings2.TopView_AudienceProfile_OutlineWidth_SelectedHover * (float)pixelSize  ;
graphics.DrawPath(pen, profiles[i])  ;
pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash  ;
graphics.DrawPath(pen, dashedProfiles[i])  ;
pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid  ;  }

//name label
brush.Color = labelColor.Color  ;
for (var i=0; i<=zone.Geometry.Areas.Count() - 1; ++i) {
var area = zone.Geometry.GetArea(i)  ;
var labelPath = new GraphicsPath()  ;
// The label becomes a path 12 pixels high in model units so it can be transformed like the
// geometry; it is mirrored on y because the graphics transform flips y and the text would
// otherwise appear upside down.
labelPath.AddString(area.Label, FontFamily.GenericSansSerif, 0, 12 * (float)pixelSize, new PointF(0, 0), StringFormat.GenericDefault)  ;
var flip = new System.Drawing.Drawing2D.Matrix()  ;
flip.Scale(1, -1)  ;
labelPath.Transform(flip)  ;
flip.Dispose()  ;
var labelBounds = labelPath.GetBounds()  ;

//find center of label/area
var centering = new System.Drawing.Drawing2D.Matrix()  ;
// Centers the label on the middle of the area's start and end distance and height.
centering.Translate((float)(area.StartDistance + area.EndDistance) / 2 - labelBounds.Width / 2 - labelBounds.Left, (float)(area.StartHeight + area.EndHeight) / 2 - labelBounds.Height / 2 - labelBounds.Top)  ;
labelPath.Transform(centering)  ;
centering.Dispose()  ;
// Bounds are measured again after centering so the fitting step works from the label's actual
// position.
labelBounds = labelPath.GetBounds()  ;

//translate
var fitting = new System.Drawing.Drawing2D.Matrix()  ;
// Shifts the label back inside the image with a 2-pixel margin wherever it sticks out; shifts are
// composed into one matrix, and all four checks use the bounds from before fitting.
if (labelBounds.Left < bounds.Left + 2 * (float)pixelSize) {
fitting.Translate(bounds.Left + 2 * (float)pixelSize - labelBounds.Left, 0)  ; }
if (labelBounds.Right > bounds.Right - 2 * (float)pixelSize) {
fitting.Translate(bounds.Right - 2 * (float)pixelSize - labelBounds.Right , 0)  ; }
if (labelBounds.Top < bounds.Top + 2 * (float)pixelSize) {
fitting.Translate(0, bounds.Top + 2 * (float)pixelSize - labelBounds.Top)  ; }
if (labelBounds.Bottom > bounds.Bottom - 2 * (float)pixelSize) {
fitting.Translate(0, bounds.Bottom - 2 * (float)pixelSize - labelBounds.Bottom)  ; }
//transform for label fitting
labelPath.Transform(fitting)  ;
fitting.Dispose()  ;

graphics.FillPath(brush, labelPath)  ;
labelPath.Dispose()  ;  }  }  }  }  }
return bitmap  ;   }  //function

} //class

} //ns
