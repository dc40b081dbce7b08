namespace BRASATRA.Focus.Properties {
    
    
    /// <summary>
    /// The program's user settings (MainForm.AppSettings / MainForm.Settings2).
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15" +
            ".5.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShouldUpgradeSettings {
            get {
                return ((bool)(this["ShouldUpgradeSettings"]));
            }
            set {
                this["ShouldUpgradeSettings"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AreCoverageAreasVisible {
            get {
                return ((bool)(this["AreCoverageAreasVisible"]));
            }
            set {
                this["AreCoverageAreasVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AudienceZone_RotateAroundMiddleInsteadOfFront {
            get {
                return ((bool)(this["AudienceZone_RotateAroundMiddleInsteadOfFront"]));
            }
            set {
                this["AudienceZone_RotateAroundMiddleInsteadOfFront"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int CalculationAccuracy {
            get {
                return ((int)(this["CalculationAccuracy"]));
            }
            set {
                this["CalculationAccuracy"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int CalculationInputSignalType {
            get {
                return ((int)(this["CalculationInputSignalType"]));
            }
            set {
                this["CalculationInputSignalType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ColorLegendTopviewIsPrimary {
            get {
                return ((bool)(this["ColorLegendTopviewIsPrimary"]));
            }
            set {
                this["ColorLegendTopviewIsPrimary"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DarkThemeEnabled {
            get {
                return ((bool)(this["DarkThemeEnabled"]));
            }
            set {
                this["DarkThemeEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultNoiseLevel {
            get {
                return ((string)(this["DefaultNoiseLevel"]));
            }
            set {
                this["DefaultNoiseLevel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public double DefaultNoiseLevelBroadband {
            get {
                return ((double)(this["DefaultNoiseLevelBroadband"]));
            }
            set {
                this["DefaultNoiseLevelBroadband"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DisableSideViewAudienceAreaFrontBackIndicators {
            get {
                return ((bool)(this["DisableSideViewAudienceAreaFrontBackIndicators"]));
            }
            set {
                this["DisableSideViewAudienceAreaFrontBackIndicators"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int DistributionClassWidth {
            get {
                return ((int)(this["DistributionClassWidth"]));
            }
            set {
                this["DistributionClassWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5;10;20;30;60")]
        public string DistributionClassWidths {
            get {
                return ((string)(this["DistributionClassWidths"]));
            }
            set {
                this["DistributionClassWidths"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.1")]
        public float DistributionInternalInterval {
            get {
                return ((float)(this["DistributionInternalInterval"]));
            }
            set {
                this["DistributionInternalInterval"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DistributionMappingAreasOnly {
            get {
                return ((bool)(this["DistributionMappingAreasOnly"]));
            }
            set {
                this["DistributionMappingAreasOnly"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public float DistributionThreshold {
            get {
                return ((float)(this["DistributionThreshold"]));
            }
            set {
                this["DistributionThreshold"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnableAudienceAreaGroups {
            get {
                return ((bool)(this["EnableAudienceAreaGroups"]));
            }
            set {
                this["EnableAudienceAreaGroups"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnableSoundSourceGroups {
            get {
                return ((bool)(this["EnableSoundSourceGroups"]));
            }
            set {
                this["EnableSoundSourceGroups"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ExpertMode {
            get {
                return ((bool)(this["ExpertMode"]));
            }
            set {
                this["ExpertMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ExpertMode_FilterVisible {
            get {
                return ((bool)(this["ExpertMode_FilterVisible"]));
            }
            set {
                this["ExpertMode_FilterVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ExpertMode_GlobalFilterVisible {
            get {
                return ((bool)(this["ExpertMode_GlobalFilterVisible"]));
            }
            set {
                this["ExpertMode_GlobalFilterVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ExpertMode_TimeOfArrivalVisible {
            get {
                return ((bool)(this["ExpertMode_TimeOfArrivalVisible"]));
            }
            set {
                this["ExpertMode_TimeOfArrivalVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FormCopyAreas_ShowAreaGroups {
            get {
                return ((bool)(this["FormCopyAreas_ShowAreaGroups"]));
            }
            set {
                this["FormCopyAreas_ShowAreaGroups"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FormExportOptions_AudienceZones {
            get {
                return ((bool)(this["FormExportOptions_AudienceZones"]));
            }
            set {
                this["FormExportOptions_AudienceZones"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FormExportOptions_Receivers {
            get {
                return ((bool)(this["FormExportOptions_Receivers"]));
            }
            set {
                this["FormExportOptions_Receivers"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FormExportOptions_SideView {
            get {
                return ((bool)(this["FormExportOptions_SideView"]));
            }
            set {
                this["FormExportOptions_SideView"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FrequencyView_AutoScale {
            get {
                return ((bool)(this["FrequencyView_AutoScale"]));
            }
            set {
                this["FrequencyView_AutoScale"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int FrequencyView_BandResolution {
            get {
                return ((int)(this["FrequencyView_BandResolution"]));
            }
            set {
                this["FrequencyView_BandResolution"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public double FrequencyView_LowerLimitAbsolute {
            get {
                return ((double)(this["FrequencyView_LowerLimitAbsolute"]));
            }
            set {
                this["FrequencyView_LowerLimitAbsolute"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-30")]
        public double FrequencyView_LowerLimitRelative {
            get {
                return ((double)(this["FrequencyView_LowerLimitRelative"]));
            }
            set {
                this["FrequencyView_LowerLimitRelative"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FrequencyView_ShowLinesInsteadOfBars {
            get {
                return ((bool)(this["FrequencyView_ShowLinesInsteadOfBars"]));
            }
            set {
                this["FrequencyView_ShowLinesInsteadOfBars"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("120")]
        public double FrequencyView_UpperLimitAbsolute {
            get {
                return ((double)(this["FrequencyView_UpperLimitAbsolute"]));
            }
            set {
                this["FrequencyView_UpperLimitAbsolute"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public double FrequencyView_UpperLimitRelative {
            get {
                return ((double)(this["FrequencyView_UpperLimitRelative"]));
            }
            set {
                this["FrequencyView_UpperLimitRelative"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string GllsEnabled_Feature_01 {
            get {
                return ((string)(this["GllsEnabled_Feature_01"]));
            }
            set {
                this["GllsEnabled_Feature_01"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string GllsEnabled_Feature_02 {
            get {
                return ((string)(this["GllsEnabled_Feature_02"]));
            }
            set {
                this["GllsEnabled_Feature_02"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string GllsEnabled_Feature_03 {
            get {
                return ((string)(this["GllsEnabled_Feature_03"]));
            }
            set {
                this["GllsEnabled_Feature_03"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double Grid_Manual_DistanceMeter {
            get {
                return ((double)(this["Grid_Manual_DistanceMeter"]));
            }
            set {
                this["Grid_Manual_DistanceMeter"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool GroupCabinetGainsEnabled {
            get {
                return ((bool)(this["GroupCabinetGainsEnabled"]));
            }
            set {
                this["GroupCabinetGainsEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int GroupCabinetGainsGroupSize {
            get {
                return ((int)(this["GroupCabinetGainsGroupSize"]));
            }
            set {
                this["GroupCabinetGainsGroupSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public float HeightLimitPenWidth {
            get {
                return ((float)(this["HeightLimitPenWidth"]));
            }
            set {
                this["HeightLimitPenWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.5")]
        public double HighestLevelInterval {
            get {
                return ((double)(this["HighestLevelInterval"]));
            }
            set {
                this["HighestLevelInterval"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Language {
            get {
                return ((string)(this["Language"]));
            }
            set {
                this["Language"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastImportSystemDefinitionsDirectory {
            get {
                return ((string)(this["LastImportSystemDefinitionsDirectory"]));
            }
            set {
                this["LastImportSystemDefinitionsDirectory"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public double LastLowerHeightLimit {
            get {
                return ((double)(this["LastLowerHeightLimit"]));
            }
            set {
                this["LastLowerHeightLimit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int LastOptionsSubpage {
            get {
                return ((int)(this["LastOptionsSubpage"]));
            }
            set {
                this["LastOptionsSubpage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        public double LastUpperHeightLimit {
            get {
                return ((double)(this["LastUpperHeightLimit"]));
            }
            set {
                this["LastUpperHeightLimit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastUsedProjectDirectory {
            get {
                return ((string)(this["LastUsedProjectDirectory"]));
            }
            set {
                this["LastUsedProjectDirectory"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public double LevelPlotMaxPixelDistance {
            get {
                return ((double)(this["LevelPlotMaxPixelDistance"]));
            }
            set {
                this["LevelPlotMaxPixelDistance"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public double LevelPlotMinPixelDistance {
            get {
                return ((double)(this["LevelPlotMinPixelDistance"]));
            }
            set {
                this["LevelPlotMinPixelDistance"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public double LevelViewLowerLimit {
            get {
                return ((double)(this["LevelViewLowerLimit"]));
            }
            set {
                this["LevelViewLowerLimit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool LevelViewScaleAuto {
            get {
                return ((bool)(this["LevelViewScaleAuto"]));
            }
            set {
                this["LevelViewScaleAuto"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("120")]
        public double LevelViewUpperLimit {
            get {
                return ((double)(this["LevelViewUpperLimit"]));
            }
            set {
                this["LevelViewUpperLimit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool LevelView_SynchronizeWithLevelView {
            get {
                return ((bool)(this["LevelView_SynchronizeWithLevelView"]));
            }
            set {
                this["LevelView_SynchronizeWithLevelView"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("24")]
        public int LinearrayMaxBoxcount {
            get {
                return ((int)(this["LinearrayMaxBoxcount"]));
            }
            set {
                this["LinearrayMaxBoxcount"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool MappingColorSpectrumAutoDirectSPL {
            get {
                return ((bool)(this["MappingColorSpectrumAutoDirectSPL"]));
            }
            set {
                this["MappingColorSpectrumAutoDirectSPL"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool MappingColorSpectrumAutoSNRatio {
            get {
                return ((bool)(this["MappingColorSpectrumAutoSNRatio"]));
            }
            set {
                this["MappingColorSpectrumAutoSNRatio"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MappingColorSpectrumInvertedDirectSPL {
            get {
                return ((bool)(this["MappingColorSpectrumInvertedDirectSPL"]));
            }
            set {
                this["MappingColorSpectrumInvertedDirectSPL"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MappingColorSpectrumInvertedSNRatio {
            get {
                return ((bool)(this["MappingColorSpectrumInvertedSNRatio"]));
            }
            set {
                this["MappingColorSpectrumInvertedSNRatio"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("70")]
        public float MappingLowerLimitDirectSPL {
            get {
                return ((float)(this["MappingLowerLimitDirectSPL"]));
            }
            set {
                this["MappingLowerLimitDirectSPL"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public float MappingLowerLimitSNRatio {
            get {
                return ((float)(this["MappingLowerLimitSNRatio"]));
            }
            set {
                this["MappingLowerLimitSNRatio"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int MappingSettingsBandwidth {
            get {
                return ((int)(this["MappingSettingsBandwidth"]));
            }
            set {
                this["MappingSettingsBandwidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        public double MappingSettingsFrequency {
            get {
                return ((double)(this["MappingSettingsFrequency"]));
            }
            set {
                this["MappingSettingsFrequency"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool MappingSettingsMappingOn {
            get {
                return ((bool)(this["MappingSettingsMappingOn"]));
            }
            set {
                this["MappingSettingsMappingOn"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MappingSettingsRelative {
            get {
                return ((bool)(this["MappingSettingsRelative"]));
            }
            set {
                this["MappingSettingsRelative"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public int MappingSettingsRelativeRangeDb {
            get {
                return ((int)(this["MappingSettingsRelativeRangeDb"]));
            }
            set {
                this["MappingSettingsRelativeRangeDb"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("6;10;20;30;40")]
        public string MappingSettingsRelativeRanges {
            get {
                return ((string)(this["MappingSettingsRelativeRanges"]));
            }
            set {
                this["MappingSettingsRelativeRanges"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int MappingSettingsResolution {
            get {
                return ((int)(this["MappingSettingsResolution"]));
            }
            set {
                this["MappingSettingsResolution"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int MappingSettingsWeighting {
            get {
                return ((int)(this["MappingSettingsWeighting"]));
            }
            set {
                this["MappingSettingsWeighting"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("110")]
        public float MappingUpperLimitDirectSPL {
            get {
                return ((float)(this["MappingUpperLimitDirectSPL"]));
            }
            set {
                this["MappingUpperLimitDirectSPL"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public float MappingUpperLimitSNRatio {
            get {
                return ((float)(this["MappingUpperLimitSNRatio"]));
            }
            set {
                this["MappingUpperLimitSNRatio"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Mapping_ShowOverallInsteadOfCurrentLevelRemainingTime {
            get {
                return ((bool)(this["Mapping_ShowOverallInsteadOfCurrentLevelRemainingTime"]));
            }
            set {
                this["Mapping_ShowOverallInsteadOfCurrentLevelRemainingTime"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        public int MaxLastFiles {
            get {
                return ((int)(this["MaxLastFiles"]));
            }
            set {
                this["MaxLastFiles"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public double MaximumTemperatureCelsius {
            get {
                return ((double)(this["MaximumTemperatureCelsius"]));
            }
            set {
                this["MaximumTemperatureCelsius"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool MetricUnits {
            get {
                return ((bool)(this["MetricUnits"]));
            }
            set {
                this["MetricUnits"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-20")]
        public double MinimumTemperatureCelsius {
            get {
                return ((double)(this["MinimumTemperatureCelsius"]));
            }
            set {
                this["MinimumTemperatureCelsius"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ModalWindowPositions {
            get {
                return ((string)(this["ModalWindowPositions"]));
            }
            set {
                this["ModalWindowPositions"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.1")]
        public double MoveDelta {
            get {
                return ((double)(this["MoveDelta"]));
            }
            set {
                this["MoveDelta"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public float PinpointRadius {
            get {
                return ((float)(this["PinpointRadius"]));
            }
            set {
                this["PinpointRadius"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool RiggingShowDimensions {
            get {
                return ((bool)(this["RiggingShowDimensions"]));
            }
            set {
                this["RiggingShowDimensions"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double RotationDelta {
            get {
                return ((double)(this["RotationDelta"]));
            }
            set {
                this["RotationDelta"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShouldRescanSystemDefinitions {
            get {
                return ((bool)(this["ShouldRescanSystemDefinitions"]));
            }
            set {
                this["ShouldRescanSystemDefinitions"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowFormNewsletterRegistration {
            get {
                return ((bool)(this["ShowFormNewsletterRegistration"]));
            }
            set {
                this["ShowFormNewsletterRegistration"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int ShowGridSide {
            get {
                return ((int)(this["ShowGridSide"]));
            }
            set {
                this["ShowGridSide"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int ShowGridTop {
            get {
                return ((int)(this["ShowGridTop"]));
            }
            set {
                this["ShowGridTop"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowSideLevelLines {
            get {
                return ((bool)(this["ShowSideLevelLines"]));
            }
            set {
                this["ShowSideLevelLines"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowSideOriginIndicator {
            get {
                return ((bool)(this["ShowSideOriginIndicator"]));
            }
            set {
                this["ShowSideOriginIndicator"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowSideRuler {
            get {
                return ((bool)(this["ShowSideRuler"]));
            }
            set {
                this["ShowSideRuler"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowTopOriginIndicator {
            get {
                return ((bool)(this["ShowTopOriginIndicator"]));
            }
            set {
                this["ShowTopOriginIndicator"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowTopRuler {
            get {
                return ((bool)(this["ShowTopRuler"]));
            }
            set {
                this["ShowTopRuler"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SideView_Grid_AutoSize {
            get {
                return ((bool)(this["SideView_Grid_AutoSize"]));
            }
            set {
                this["SideView_Grid_AutoSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double SideView_Grid_DistanceInUnit {
            get {
                return ((double)(this["SideView_Grid_DistanceInUnit"]));
            }
            set {
                this["SideView_Grid_DistanceInUnit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SideView_ShowNonSelectedSources {
            get {
                return ((bool)(this["SideView_ShowNonSelectedSources"]));
            }
            set {
                this["SideView_ShowNonSelectedSources"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int SideView_Snap_DistancePixels {
            get {
                return ((int)(this["SideView_Snap_DistancePixels"]));
            }
            set {
                this["SideView_Snap_DistancePixels"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SideView_SoundSourceShowBehind {
            get {
                return ((bool)(this["SideView_SoundSourceShowBehind"]));
            }
            set {
                this["SideView_SoundSourceShowBehind"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("15")]
        public int Snap_Angle_LargeSensitivity {
            get {
                return ((int)(this["Snap_Angle_LargeSensitivity"]));
            }
            set {
                this["Snap_Angle_LargeSensitivity"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int Snap_Angle_MediumSensitivity {
            get {
                return ((int)(this["Snap_Angle_MediumSensitivity"]));
            }
            set {
                this["Snap_Angle_MediumSensitivity"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int Snap_Angle_SmallSensitivity {
            get {
                return ((int)(this["Snap_Angle_SmallSensitivity"]));
            }
            set {
                this["Snap_Angle_SmallSensitivity"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public int Snap_Distance_LargeSensitivity {
            get {
                return ((int)(this["Snap_Distance_LargeSensitivity"]));
            }
            set {
                this["Snap_Distance_LargeSensitivity"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int Snap_Distance_MediumSensitivity {
            get {
                return ((int)(this["Snap_Distance_MediumSensitivity"]));
            }
            set {
                this["Snap_Distance_MediumSensitivity"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int Snap_Distance_SmallSensitivity {
            get {
                return ((int)(this["Snap_Distance_SmallSensitivity"]));
            }
            set {
                this["Snap_Distance_SmallSensitivity"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int Snap_Sensitivity {
            get {
                return ((int)(this["Snap_Sensitivity"]));
            }
            set {
                this["Snap_Sensitivity"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SoundPressureSummationComplexSummationEnabled {
            get {
                return ((bool)(this["SoundPressureSummationComplexSummationEnabled"]));
            }
            set {
                this["SoundPressureSummationComplexSummationEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        public double SoundPressureSummationLimitFrequency {
            get {
                return ((double)(this["SoundPressureSummationLimitFrequency"]));
            }
            set {
                this["SoundPressureSummationLimitFrequency"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public double SoundSourceDefaultHeight {
            get {
                return ((double)(this["SoundSourceDefaultHeight"]));
            }
            set {
                this["SoundSourceDefaultHeight"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool TimeOfArrivalAutoScale {
            get {
                return ((bool)(this["TimeOfArrivalAutoScale"]));
            }
            set {
                this["TimeOfArrivalAutoScale"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double TimeOfArrivalLowerLimit {
            get {
                return ((double)(this["TimeOfArrivalLowerLimit"]));
            }
            set {
                this["TimeOfArrivalLowerLimit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public double TimeOfArrivalUpperDelay {
            get {
                return ((double)(this["TimeOfArrivalUpperDelay"]));
            }
            set {
                this["TimeOfArrivalUpperDelay"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double TimeOfArrivalUpperLimit {
            get {
                return ((double)(this["TimeOfArrivalUpperLimit"]));
            }
            set {
                this["TimeOfArrivalUpperLimit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public double TopView_AudienceProfile_OutlineWidth_SelectedHover {
            get {
                return ((double)(this["TopView_AudienceProfile_OutlineWidth_SelectedHover"]));
            }
            set {
                this["TopView_AudienceProfile_OutlineWidth_SelectedHover"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double TopView_AudienceZone_OutlineWidth {
            get {
                return ((double)(this["TopView_AudienceZone_OutlineWidth"]));
            }
            set {
                this["TopView_AudienceZone_OutlineWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool TopView_Grid_AutoSize {
            get {
                return ((bool)(this["TopView_Grid_AutoSize"]));
            }
            set {
                this["TopView_Grid_AutoSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double TopView_Grid_DistanceInUnit {
            get {
                return ((double)(this["TopView_Grid_DistanceInUnit"]));
            }
            set {
                this["TopView_Grid_DistanceInUnit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TopView_Snap_AudienceZone_AngleDegrees {
            get {
                return ((int)(this["TopView_Snap_AudienceZone_AngleDegrees"]));
            }
            set {
                this["TopView_Snap_AudienceZone_AngleDegrees"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TopView_Snap_AudienceZone_Grid {
            get {
                return ((int)(this["TopView_Snap_AudienceZone_Grid"]));
            }
            set {
                this["TopView_Snap_AudienceZone_Grid"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int TopView_Snap_DistancePixels {
            get {
                return ((int)(this["TopView_Snap_DistancePixels"]));
            }
            set {
                this["TopView_Snap_DistancePixels"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TopView_Snap_Receiver_AngleDegrees {
            get {
                return ((int)(this["TopView_Snap_Receiver_AngleDegrees"]));
            }
            set {
                this["TopView_Snap_Receiver_AngleDegrees"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TopView_Snap_Receiver_Grid {
            get {
                return ((int)(this["TopView_Snap_Receiver_Grid"]));
            }
            set {
                this["TopView_Snap_Receiver_Grid"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TopView_Snap_SectionPlane_AngleDegrees {
            get {
                return ((int)(this["TopView_Snap_SectionPlane_AngleDegrees"]));
            }
            set {
                this["TopView_Snap_SectionPlane_AngleDegrees"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TopView_Snap_SectionPlane_Grid {
            get {
                return ((int)(this["TopView_Snap_SectionPlane_Grid"]));
            }
            set {
                this["TopView_Snap_SectionPlane_Grid"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TopView_Snap_SoundSource_AngleDegrees {
            get {
                return ((int)(this["TopView_Snap_SoundSource_AngleDegrees"]));
            }
            set {
                this["TopView_Snap_SoundSource_AngleDegrees"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TopView_Snap_SoundSource_Grid {
            get {
                return ((int)(this["TopView_Snap_SoundSource_Grid"]));
            }
            set {
                this["TopView_Snap_SoundSource_Grid"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string WindowLayouts {
            get {
                return ((string)(this["WindowLayouts"]));
            }
            set {
                this["WindowLayouts"] = value;
            }
        }
    }
}
