
/*
 * Adds the top view to a report as a single 800 x 400 captured image, tagged "topview", with no
 * heading or table.
 */
namespace Licensing   {

internal class TopViewReport : s4rep.ReportContentBase   {

private readonly TopViewDock topView;


public TopViewReport(TopViewDock view)   {
topView = view ;  } //Sub New


protected override System.Collections.Generic.ICollection<s4rep.ReportItem> ReportContent()   {
var image = new s4rep.ReportImage(topView.CaptureImageSized(800, 400), "")  ;
return new System.Collections.Generic.List<s4rep.ReportItem>() {image} ;  }  //function

protected override System.Collections.Generic.IEnumerable<string> Tags() {
return new System.Collections.Generic.List<string>() {"topview"} ;  }  //function

} //class

} //ns
