/*
 * Builds a GridItemLayout on request. Each layout receives the same theme manager, meter values
 * and int map held here.
 */
using Export=System.ComponentModel.Composition.ExportAttribute;
namespace Licensing{[Export]internal class GridLayoutFactory:IGroupProvider{
private s4dti.ThemeManager themeManager; private IMeterValues meterValues; private IIntMap intMap;
public GridLayoutFactory(s4dti.ThemeManager themeManager,IMeterValues meterValues,IIntMap intMap){ this.themeManager=themeManager; this.meterValues=meterValues; this.intMap=intMap; }
/// <summary>
/// Each call returns a fresh layout, which subscribes to the meter-value events in its own
/// constructor.
/// </summary>
public GridItemLayout CreateLayout(){ return new GridItemLayout(this.themeManager,this.meterValues,this.intMap); }
}}
