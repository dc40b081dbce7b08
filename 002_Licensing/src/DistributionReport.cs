
/*
 * Produces a report section for an energy histogram: a summary table of the average and the values
 * one Attenuation either side of it, plus a 600 x 250 image of the distribution view when that
 * view has data, all under a single heading. With no histogram the section is empty.
 */
namespace Licensing   {

internal class DistributionReport : s4rep.ReportContentBase   {

private readonly EnergyHistogram histogram;
private readonly DistributionView distributionView ;

public DistributionReport(DistributionView view, EnergyHistogram data)   {
histogram = data ;
distributionView = view ;  } //Sub New


protected override System.Collections.Generic.ICollection<s4rep.ReportItem> ReportContent()   {
var content = new System.Collections.Generic.List<s4rep.ReportItem>() ;
if (histogram == null) {
return content ;  }
//tabellarische zusammenfassung
var table = BuildSummaryTable() ;
content.Add(table)  ;
//con das piccolo
if (distributionView.HasData()) {
var image = new s4rep.ReportImage(distributionView.CaptureImageSized(600, 250), "") ;
content.Add(image) ;  }  //if picture capable
// The collected items are wrapped in one heading, so the section returns a single item.
return new System.Collections.Generic.List<s4rep.ReportItem>() {new s4rep.ReportHeading(BRASATRA.Focus.Strings.ExportDistribution, content)} ;  }  //function

protected override System.Collections.Generic.IEnumerable<string> Tags() {
return new System.Collections.Generic.List<string>() {"distribution"} ;  }  //function



private s4rep.ReportTable BuildSummaryTable()   {
var rows = new System.Collections.Generic.List<string[]>() ;
// Offset is shown as the average and Attenuation as the spread, e.g. 85.0 and 3.2 give "85.0 dB
// ±3.2", then 81.8 dB and 88.2 dB.
rows.Add(new string[] {BRASATRA.Focus.Strings.ExportAverage + ":", string.Format("{0} dB ±{1}", histogram.Offset.ToString("0.0"), histogram.Attenuation.ToString("0.0"))}) ;
rows.Add(new string[] {BRASATRA.Focus.Strings.ExportAverageMinusStdDev + ":", (histogram.Offset - histogram.Attenuation).ToString("0.0") + " dB"}) ;
rows.Add(new string[] {BRASATRA.Focus.Strings.ExportAveragePlusStdDev + ":", (histogram.Offset + histogram.Attenuation).ToString("0.0") + " dB"}) ;
var table = new s4rep.ReportTable(rows.Count, rows[0].Length) ;
for (var row = 0; row <= rows.Count - 1; ++row) {
for (var col = 0; col <= rows[0].Length - 1; ++col) {
// Only the label column is formatted as titles; this table has no header row.
if (col == 0) {
table.SetFormat(row, col, new s4rep.ReportCell(S4.Report.ReportModel.CellType._Title))  ; }
table.SetContent(row, col, new s4rep.ReportCellText(rows[row][col]))  ;  }   }    //for rows
return table  ;   }  //function

} //class

} //ns
