
/*
 * Builds a two-column table of a filter bank's settings: the status row is always present, and
 * gain, delay and polarity rows follow only when the bank is not bypassed. The top row and left
 * column are formatted as titles.
 */
namespace Licensing   {

internal class ChannelSettingsReport   {

private readonly s4gvm.FilterBank pathSource;

public ChannelSettingsReport(s4gvm.FilterBank source)   {
pathSource = source ;  } //Sub New


public s4rep.ReportTable BuildReport()   {
var rows = new System.Collections.Generic.List<string[]>() ;
rows.Add(new string[] {BRASATRA.Focus.Strings.ExportFilterStatus + ":", pathSource.IsBypassed ? BRASATRA.Focus.Strings.ExportBypass : BRASATRA.Focus.Strings.ExportActive}) ;
if (!pathSource.IsBypassed) {
rows.Add(new string[] {BRASATRA.Focus.Strings.ExportGain + ":", pathSource.Gain.Decibels.ToString("0.0") + " dB"}) ;
// Delay is multiplied by 1000 to give milliseconds, e.g. 0.0025 becomes "2.500 ms".
rows.Add(new string[] {BRASATRA.Focus.Strings.ExportDelay + ":", (pathSource.Delay * 1000).ToString("0.000") + " ms"}) ;
rows.Add(new string[] {BRASATRA.Focus.Strings.ExportPolarity + ":", pathSource.IsPolarityInverted ? "Inverted" : "Normal"}) ;  }
var table = new s4rep.ReportTable(rows.Count, rows[0].Length) ;
for (var row = 0; row <= table.Rows - 1; ++row) {
for (var col = 0; col <= rows[row].Length - 1; ++col) {
if (row == 0 || col == 0) {
table.SetFormat(row, col, new s4rep.ReportCell(S4.Report.ReportModel.CellType._Title))  ; }
table.SetContent(row, col, new s4rep.ReportCellText(rows[row][col]))  ;  }   }    //for rows
return table  ;   }  //function

} //class

} //ns
