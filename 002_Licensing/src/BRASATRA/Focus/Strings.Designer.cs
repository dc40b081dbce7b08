namespace BRASATRA.Focus {
    using System;
    
    
    /// <summary>
    ///   The program's string table (Strings.resx), looked up in the UI culture.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BRASATRA.Focus.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ApproxFreqLimit {
            get {
                return ResourceManager.GetString("ApproxFreqLimit", resourceCulture);
            }
        }
        
        internal static string ArrayWidth {
            get {
                return ResourceManager.GetString("ArrayWidth", resourceCulture);
            }
        }
        
        internal static string BoxStacks {
            get {
                return ResourceManager.GetString("BoxStacks", resourceCulture);
            }
        }
        
        internal static string Boxes {
            get {
                return ResourceManager.GetString("Boxes", resourceCulture);
            }
        }
        
        internal static string Bypass {
            get {
                return ResourceManager.GetString("Bypass", resourceCulture);
            }
        }
        
        internal static string Cabinet {
            get {
                return ResourceManager.GetString("Cabinet", resourceCulture);
            }
        }
        
        internal static string Calculating {
            get {
                return ResourceManager.GetString("Calculating", resourceCulture);
            }
        }
        
        internal static string CaptionAverage {
            get {
                return ResourceManager.GetString("CaptionAverage", resourceCulture);
            }
        }
        
        internal static string CaptionAvgMinStdDev {
            get {
                return ResourceManager.GetString("CaptionAvgMinStdDev", resourceCulture);
            }
        }
        
        internal static string CaptionAvgStdDev {
            get {
                return ResourceManager.GetString("CaptionAvgStdDev", resourceCulture);
            }
        }
        
        internal static string CaptionBelrerexDatabaseService {
            get {
                return ResourceManager.GetString("CaptionBelrerexDatabaseService", resourceCulture);
            }
        }
        
        internal static string CaptionConsidered {
            get {
                return ResourceManager.GetString("CaptionConsidered", resourceCulture);
            }
        }
        
        internal static string CaptionDataPoints {
            get {
                return ResourceManager.GetString("CaptionDataPoints", resourceCulture);
            }
        }
        
        internal static string CaptionDistributionPercent {
            get {
                return ResourceManager.GetString("CaptionDistributionPercent", resourceCulture);
            }
        }
        
        internal static string CaptionFrequencyHz {
            get {
                return ResourceManager.GetString("CaptionFrequencyHz", resourceCulture);
            }
        }
        
        internal static string CaptionLevelDb {
            get {
                return ResourceManager.GetString("CaptionLevelDb", resourceCulture);
            }
        }
        
        internal static string CaptionMax {
            get {
                return ResourceManager.GetString("CaptionMax", resourceCulture);
            }
        }
        
        internal static string CaptionMin {
            get {
                return ResourceManager.GetString("CaptionMin", resourceCulture);
            }
        }
        
        internal static string ChangeSystemViewTitle {
            get {
                return ResourceManager.GetString("ChangeSystemViewTitle", resourceCulture);
            }
        }
        
        internal static string CommonLabelAutomaticScale {
            get {
                return ResourceManager.GetString("CommonLabelAutomaticScale", resourceCulture);
            }
        }
        
        internal static string CommonLabelCancel {
            get {
                return ResourceManager.GetString("CommonLabelCancel", resourceCulture);
            }
        }
        
        internal static string CommonLabelCopyPictureToClipboard {
            get {
                return ResourceManager.GetString("CommonLabelCopyPictureToClipboard", resourceCulture);
            }
        }
        
        internal static string CommonLabelExportPicture {
            get {
                return ResourceManager.GetString("CommonLabelExportPicture", resourceCulture);
            }
        }
        
        internal static string CommonLabelLowerLimitDb {
            get {
                return ResourceManager.GetString("CommonLabelLowerLimitDb", resourceCulture);
            }
        }
        
        internal static string CommonLabelOk {
            get {
                return ResourceManager.GetString("CommonLabelOk", resourceCulture);
            }
        }
        
        internal static string CommonLabelUpperLimitDb {
            get {
                return ResourceManager.GetString("CommonLabelUpperLimitDb", resourceCulture);
            }
        }
        
        internal static string CopyRightNoticeFocus {
            get {
                return ResourceManager.GetString("CopyRightNoticeFocus", resourceCulture);
            }
        }
        
        internal static string CopyRightNoticeTalnolia {
            get {
                return ResourceManager.GetString("CopyRightNoticeTalnolia", resourceCulture);
            }
        }
        
        internal static string CoverageAngle {
            get {
                return ResourceManager.GetString("CoverageAngle", resourceCulture);
            }
        }
        
        internal static string DefaultLineLabel {
            get {
                return ResourceManager.GetString("DefaultLineLabel", resourceCulture);
            }
        }
        
        internal static string DefaultNameAudienceAreaX {
            get {
                return ResourceManager.GetString("DefaultNameAudienceAreaX", resourceCulture);
            }
        }
        
        internal static string DefaultNameAudienceZone {
            get {
                return ResourceManager.GetString("DefaultNameAudienceZone", resourceCulture);
            }
        }
        
        internal static string DefaultNameReceiverX {
            get {
                return ResourceManager.GetString("DefaultNameReceiverX", resourceCulture);
            }
        }
        
        internal static string DefaultNameSectionPlane {
            get {
                return ResourceManager.GetString("DefaultNameSectionPlane", resourceCulture);
            }
        }
        
        internal static string Deprecated {
            get {
                return ResourceManager.GetString("Deprecated", resourceCulture);
            }
        }
        
        internal static string DrarovoOptimizerTitle {
            get {
                return ResourceManager.GetString("DrarovoOptimizerTitle", resourceCulture);
            }
        }
        
        internal static string DspCommConnectionFailed {
            get {
                return ResourceManager.GetString("DspCommConnectionFailed", resourceCulture);
            }
        }
        
        internal static string DspCommDuplicateLabel {
            get {
                return ResourceManager.GetString("DspCommDuplicateLabel", resourceCulture);
            }
        }
        
        internal static string DspCommError {
            get {
                return ResourceManager.GetString("DspCommError", resourceCulture);
            }
        }
        
        internal static string DspCommFixDuplicateLabel {
            get {
                return ResourceManager.GetString("DspCommFixDuplicateLabel", resourceCulture);
            }
        }
        
        internal static string DspCommHeading {
            get {
                return ResourceManager.GetString("DspCommHeading", resourceCulture);
            }
        }
        
        internal static string DspCommNoLicensedSources {
            get {
                return ResourceManager.GetString("DspCommNoLicensedSources", resourceCulture);
            }
        }
        
        internal static string DspCommNoServer {
            get {
                return ResourceManager.GetString("DspCommNoServer", resourceCulture);
            }
        }
        
        internal static string DspCommNoServerSolution {
            get {
                return ResourceManager.GetString("DspCommNoServerSolution", resourceCulture);
            }
        }
        
        internal static string DspCommNoSoundSources {
            get {
                return ResourceManager.GetString("DspCommNoSoundSources", resourceCulture);
            }
        }
        
        internal static string DspCommRegKeyMissing {
            get {
                return ResourceManager.GetString("DspCommRegKeyMissing", resourceCulture);
            }
        }
        
        internal static string DspCommSuccess {
            get {
                return ResourceManager.GetString("DspCommSuccess", resourceCulture);
            }
        }
        
        internal static string DspCommWarningNotAllSourcesLicensed {
            get {
                return ResourceManager.GetString("DspCommWarningNotAllSourcesLicensed", resourceCulture);
            }
        }
        
        internal static string ErrorAudienceAreaGroupNameInUse {
            get {
                return ResourceManager.GetString("ErrorAudienceAreaGroupNameInUse", resourceCulture);
            }
        }
        
        internal static string ErrorBelrerexDatabaseServiceGenericSolution {
            get {
                return ResourceManager.GetString("ErrorBelrerexDatabaseServiceGenericSolution", resourceCulture);
            }
        }
        
        internal static string ErrorBelrerexDatabaseServiceNotWorkingPropertly {
            get {
                return ResourceManager.GetString("ErrorBelrerexDatabaseServiceNotWorkingPropertly", resourceCulture);
            }
        }
        
        internal static string ErrorFrequencyResponseLimitsUpperSmallerLower {
            get {
                return ResourceManager.GetString("ErrorFrequencyResponseLimitsUpperSmallerLower", resourceCulture);
            }
        }
        
        internal static string ErrorGridSizeIsZero {
            get {
                return ResourceManager.GetString("ErrorGridSizeIsZero", resourceCulture);
            }
        }
        
        internal static string ErrorHelpfileNotFound {
            get {
                return ResourceManager.GetString("ErrorHelpfileNotFound", resourceCulture);
            }
        }
        
        internal static string ErrorImportNoiseLevel {
            get {
                return ResourceManager.GetString("ErrorImportNoiseLevel", resourceCulture);
            }
        }
        
        internal static string ErrorImportNoiseLevelFrequency {
            get {
                return ResourceManager.GetString("ErrorImportNoiseLevelFrequency", resourceCulture);
            }
        }
        
        internal static string ErrorImportNoiseLevelLevel {
            get {
                return ResourceManager.GetString("ErrorImportNoiseLevelLevel", resourceCulture);
            }
        }
        
        internal static string ErrorIncompatibleSystemDefinition {
            get {
                return ResourceManager.GetString("ErrorIncompatibleSystemDefinition", resourceCulture);
            }
        }
        
        internal static string ErrorIncompatibleSystemDefinitions {
            get {
                return ResourceManager.GetString("ErrorIncompatibleSystemDefinitions", resourceCulture);
            }
        }
        
        internal static string ErrorLayoutNotSaved {
            get {
                return ResourceManager.GetString("ErrorLayoutNotSaved", resourceCulture);
            }
        }
        
        internal static string ErrorLevelViewLimitsUpperSmallerLower {
            get {
                return ResourceManager.GetString("ErrorLevelViewLimitsUpperSmallerLower", resourceCulture);
            }
        }
        
        internal static string ErrorLoadProject {
            get {
                return ResourceManager.GetString("ErrorLoadProject", resourceCulture);
            }
        }
        
        internal static string ErrorMappingLimitsUpperSmallerLower {
            get {
                return ResourceManager.GetString("ErrorMappingLimitsUpperSmallerLower", resourceCulture);
            }
        }
        
        internal static string ErrorNotLicensedSystemDefinition {
            get {
                return ResourceManager.GetString("ErrorNotLicensedSystemDefinition", resourceCulture);
            }
        }
        
        internal static string ErrorNotLicensedSystemDefinitions {
            get {
                return ResourceManager.GetString("ErrorNotLicensedSystemDefinitions", resourceCulture);
            }
        }
        
        internal static string ErrorProjectNotCompatible {
            get {
                return ResourceManager.GetString("ErrorProjectNotCompatible", resourceCulture);
            }
        }
        
        internal static string ErrorSaveProject {
            get {
                return ResourceManager.GetString("ErrorSaveProject", resourceCulture);
            }
        }
        
        internal static string ErrorSoundSourceGroupNameInUse {
            get {
                return ResourceManager.GetString("ErrorSoundSourceGroupNameInUse", resourceCulture);
            }
        }
        
        internal static string ErrorTimeOfArrivalLimitsUpperSmallerLower {
            get {
                return ResourceManager.GetString("ErrorTimeOfArrivalLimitsUpperSmallerLower", resourceCulture);
            }
        }
        
        internal static string ErrorWebsiteNotAvailable {
            get {
                return ResourceManager.GetString("ErrorWebsiteNotAvailable", resourceCulture);
            }
        }
        
        internal static string ExportActive {
            get {
                return ResourceManager.GetString("ExportActive", resourceCulture);
            }
        }
        
        internal static string ExportAimingAngle {
            get {
                return ResourceManager.GetString("ExportAimingAngle", resourceCulture);
            }
        }
        
        internal static string ExportAnnulus {
            get {
                return ResourceManager.GetString("ExportAnnulus", resourceCulture);
            }
        }
        
        internal static string ExportArc {
            get {
                return ResourceManager.GetString("ExportArc", resourceCulture);
            }
        }
        
        internal static string ExportAsymmetric {
            get {
                return ResourceManager.GetString("ExportAsymmetric", resourceCulture);
            }
        }
        
        internal static string ExportAudienceZone {
            get {
                return ResourceManager.GetString("ExportAudienceZone", resourceCulture);
            }
        }
        
        internal static string ExportAverage {
            get {
                return ResourceManager.GetString("ExportAverage", resourceCulture);
            }
        }
        
        internal static string ExportAverageMinusStdDev {
            get {
                return ResourceManager.GetString("ExportAverageMinusStdDev", resourceCulture);
            }
        }
        
        internal static string ExportAveragePlusStdDev {
            get {
                return ResourceManager.GetString("ExportAveragePlusStdDev", resourceCulture);
            }
        }
        
        internal static string ExportBestPinpoint {
            get {
                return ResourceManager.GetString("ExportBestPinpoint", resourceCulture);
            }
        }
        
        internal static string ExportBoxCount {
            get {
                return ResourceManager.GetString("ExportBoxCount", resourceCulture);
            }
        }
        
        internal static string ExportBoxNumberX {
            get {
                return ResourceManager.GetString("ExportBoxNumberX", resourceCulture);
            }
        }
        
        internal static string ExportBoxType {
            get {
                return ResourceManager.GetString("ExportBoxType", resourceCulture);
            }
        }
        
        internal static string ExportBroadband {
            get {
                return ResourceManager.GetString("ExportBroadband", resourceCulture);
            }
        }
        
        internal static string ExportBypass {
            get {
                return ResourceManager.GetString("ExportBypass", resourceCulture);
            }
        }
        
        internal static string ExportColumn {
            get {
                return ResourceManager.GetString("ExportColumn", resourceCulture);
            }
        }
        
        internal static string ExportCompany {
            get {
                return ResourceManager.GetString("ExportCompany", resourceCulture);
            }
        }
        
        internal static string ExportCustom {
            get {
                return ResourceManager.GetString("ExportCustom", resourceCulture);
            }
        }
        
        internal static string ExportDbProOctave {
            get {
                return ResourceManager.GetString("ExportDbProOctave", resourceCulture);
            }
        }
        
        internal static string ExportDelay {
            get {
                return ResourceManager.GetString("ExportDelay", resourceCulture);
            }
        }
        
        internal static string ExportDistribution {
            get {
                return ResourceManager.GetString("ExportDistribution", resourceCulture);
            }
        }
        
        internal static string ExportEarHeight {
            get {
                return ResourceManager.GetString("ExportEarHeight", resourceCulture);
            }
        }
        
        internal static string ExportFilterNumberX {
            get {
                return ResourceManager.GetString("ExportFilterNumberX", resourceCulture);
            }
        }
        
        internal static string ExportFilterStatus {
            get {
                return ResourceManager.GetString("ExportFilterStatus", resourceCulture);
            }
        }
        
        internal static string ExportFilterType {
            get {
                return ResourceManager.GetString("ExportFilterType", resourceCulture);
            }
        }
        
        internal static string ExportFirFilterSet {
            get {
                return ResourceManager.GetString("ExportFirFilterSet", resourceCulture);
            }
        }
        
        internal static string ExportFrame {
            get {
                return ResourceManager.GetString("ExportFrame", resourceCulture);
            }
        }
        
        internal static string ExportFrequency {
            get {
                return ResourceManager.GetString("ExportFrequency", resourceCulture);
            }
        }
        
        internal static string ExportGain {
            get {
                return ResourceManager.GetString("ExportGain", resourceCulture);
            }
        }
        
        internal static string ExportGainSlope {
            get {
                return ResourceManager.GetString("ExportGainSlope", resourceCulture);
            }
        }
        
        internal static string ExportHighPass {
            get {
                return ResourceManager.GetString("ExportHighPass", resourceCulture);
            }
        }
        
        internal static string ExportHighShelf {
            get {
                return ResourceManager.GetString("ExportHighShelf", resourceCulture);
            }
        }
        
        internal static string ExportHor {
            get {
                return ResourceManager.GetString("ExportHor", resourceCulture);
            }
        }
        
        internal static string ExportInputConfiguration {
            get {
                return ResourceManager.GetString("ExportInputConfiguration", resourceCulture);
            }
        }
        
        internal static string ExportInputTypes {
            get {
                return ResourceManager.GetString("ExportInputTypes", resourceCulture);
            }
        }
        
        internal static string ExportLabel {
            get {
                return ResourceManager.GetString("ExportLabel", resourceCulture);
            }
        }
        
        internal static string ExportLength {
            get {
                return ResourceManager.GetString("ExportLength", resourceCulture);
            }
        }
        
        internal static string ExportLineArray {
            get {
                return ResourceManager.GetString("ExportLineArray", resourceCulture);
            }
        }
        
        internal static string ExportLowPass {
            get {
                return ResourceManager.GetString("ExportLowPass", resourceCulture);
            }
        }
        
        internal static string ExportLowShelf {
            get {
                return ResourceManager.GetString("ExportLowShelf", resourceCulture);
            }
        }
        
        internal static string ExportNoActiveFilters {
            get {
                return ResourceManager.GetString("ExportNoActiveFilters", resourceCulture);
            }
        }
        
        internal static string ExportNoPinpoint {
            get {
                return ResourceManager.GetString("ExportNoPinpoint", resourceCulture);
            }
        }
        
        internal static string ExportOneOctave {
            get {
                return ResourceManager.GetString("ExportOneOctave", resourceCulture);
            }
        }
        
        internal static string ExportOrientation {
            get {
                return ResourceManager.GetString("ExportOrientation", resourceCulture);
            }
        }
        
        internal static string ExportPeak {
            get {
                return ResourceManager.GetString("ExportPeak", resourceCulture);
            }
        }
        
        internal static string ExportPinpointMode {
            get {
                return ResourceManager.GetString("ExportPinpointMode", resourceCulture);
            }
        }
        
        internal static string ExportPinpointNumber {
            get {
                return ResourceManager.GetString("ExportPinpointNumber", resourceCulture);
            }
        }
        
        internal static string ExportPolarity {
            get {
                return ResourceManager.GetString("ExportPolarity", resourceCulture);
            }
        }
        
        internal static string ExportPosition {
            get {
                return ResourceManager.GetString("ExportPosition", resourceCulture);
            }
        }
        
        internal static string ExportPrintVersionSaved {
            get {
                return ResourceManager.GetString("ExportPrintVersionSaved", resourceCulture);
            }
        }
        
        internal static string ExportQFactor {
            get {
                return ResourceManager.GetString("ExportQFactor", resourceCulture);
            }
        }
        
        internal static string ExportReceiverX {
            get {
                return ResourceManager.GetString("ExportReceiverX", resourceCulture);
            }
        }
        
        internal static string ExportReceivers {
            get {
                return ResourceManager.GetString("ExportReceivers", resourceCulture);
            }
        }
        
        internal static string ExportRectangle {
            get {
                return ResourceManager.GetString("ExportRectangle", resourceCulture);
            }
        }
        
        internal static string ExportRemainingVerticalAngle {
            get {
                return ResourceManager.GetString("ExportRemainingVerticalAngle", resourceCulture);
            }
        }
        
        internal static string ExportRemoveSystemDefinitionsViewTitle {
            get {
                return ResourceManager.GetString("ExportRemoveSystemDefinitionsViewTitle", resourceCulture);
            }
        }
        
        internal static string ExportRiggingAngle {
            get {
                return ResourceManager.GetString("ExportRiggingAngle", resourceCulture);
            }
        }
        
        internal static string ExportRightTrapezoid {
            get {
                return ResourceManager.GetString("ExportRightTrapezoid", resourceCulture);
            }
        }
        
        internal static string ExportRot {
            get {
                return ResourceManager.GetString("ExportRot", resourceCulture);
            }
        }
        
        internal static string ExportSecondaryPinpointNumber {
            get {
                return ResourceManager.GetString("ExportSecondaryPinpointNumber", resourceCulture);
            }
        }
        
        internal static string ExportSetup {
            get {
                return ResourceManager.GetString("ExportSetup", resourceCulture);
            }
        }
        
        internal static string ExportShape {
            get {
                return ResourceManager.GetString("ExportShape", resourceCulture);
            }
        }
        
        internal static string ExportSinglePinpoint {
            get {
                return ResourceManager.GetString("ExportSinglePinpoint", resourceCulture);
            }
        }
        
        internal static string ExportSitting {
            get {
                return ResourceManager.GetString("ExportSitting", resourceCulture);
            }
        }
        
        internal static string ExportSoundSource {
            get {
                return ResourceManager.GetString("ExportSoundSource", resourceCulture);
            }
        }
        
        internal static string ExportSoundSources {
            get {
                return ResourceManager.GetString("ExportSoundSources", resourceCulture);
            }
        }
        
        internal static string ExportSourceAngleHor {
            get {
                return ResourceManager.GetString("ExportSourceAngleHor", resourceCulture);
            }
        }
        
        internal static string ExportSourceAngleRot {
            get {
                return ResourceManager.GetString("ExportSourceAngleRot", resourceCulture);
            }
        }
        
        internal static string ExportSourceAngleVer {
            get {
                return ResourceManager.GetString("ExportSourceAngleVer", resourceCulture);
            }
        }
        
        internal static string ExportStanding {
            get {
                return ResourceManager.GetString("ExportStanding", resourceCulture);
            }
        }
        
        internal static string ExportSymmetric {
            get {
                return ResourceManager.GetString("ExportSymmetric", resourceCulture);
            }
        }
        
        internal static string ExportSystem {
            get {
                return ResourceManager.GetString("ExportSystem", resourceCulture);
            }
        }
        
        internal static string ExportThirdOctave {
            get {
                return ResourceManager.GetString("ExportThirdOctave", resourceCulture);
            }
        }
        
        internal static string ExportThreeOctaves {
            get {
                return ResourceManager.GetString("ExportThreeOctaves", resourceCulture);
            }
        }
        
        internal static string ExportTotalDelay {
            get {
                return ResourceManager.GetString("ExportTotalDelay", resourceCulture);
            }
        }
        
        internal static string ExportTrapezoid {
            get {
                return ResourceManager.GetString("ExportTrapezoid", resourceCulture);
            }
        }
        
        internal static string ExportTwoPinpoints {
            get {
                return ResourceManager.GetString("ExportTwoPinpoints", resourceCulture);
            }
        }
        
        internal static string ExportType {
            get {
                return ResourceManager.GetString("ExportType", resourceCulture);
            }
        }
        
        internal static string ExportVer {
            get {
                return ResourceManager.GetString("ExportVer", resourceCulture);
            }
        }
        
        internal static string ExportWeight {
            get {
                return ResourceManager.GetString("ExportWeight", resourceCulture);
            }
        }
        
        internal static string FileDialogAllFilesDescription {
            get {
                return ResourceManager.GetString("FileDialogAllFilesDescription", resourceCulture);
            }
        }
        
        internal static string FileDialogXldDescription {
            get {
                return ResourceManager.GetString("FileDialogXldDescription", resourceCulture);
            }
        }
        
        internal static string FileDialogXldSaveErrorMessageFormat {
            get {
                return ResourceManager.GetString("FileDialogXldSaveErrorMessageFormat", resourceCulture);
            }
        }
        
        internal static string FileDialogXldSaveTitle {
            get {
                return ResourceManager.GetString("FileDialogXldSaveTitle", resourceCulture);
            }
        }
        
        internal static string FileTypeDescriptionBmp {
            get {
                return ResourceManager.GetString("FileTypeDescriptionBmp", resourceCulture);
            }
        }
        
        internal static string FileTypeDescriptionGif {
            get {
                return ResourceManager.GetString("FileTypeDescriptionGif", resourceCulture);
            }
        }
        
        internal static string FileTypeDescriptionJpeg {
            get {
                return ResourceManager.GetString("FileTypeDescriptionJpeg", resourceCulture);
            }
        }
        
        internal static string FileTypeDescriptionJpg {
            get {
                return ResourceManager.GetString("FileTypeDescriptionJpg", resourceCulture);
            }
        }
        
        internal static string FileTypeDescriptionPng {
            get {
                return ResourceManager.GetString("FileTypeDescriptionPng", resourceCulture);
            }
        }
        
        internal static string FileTypeDescriptionTif {
            get {
                return ResourceManager.GetString("FileTypeDescriptionTif", resourceCulture);
            }
        }
        
        internal static string FileTypeDescriptionTiff {
            get {
                return ResourceManager.GetString("FileTypeDescriptionTiff", resourceCulture);
            }
        }
        
        internal static string FileUsersGuide {
            get {
                return ResourceManager.GetString("FileUsersGuide", resourceCulture);
            }
        }
        
        internal static string FirFilterToArmoniaTransmitterArmoniaWcfNotAvailable {
            get {
                return ResourceManager.GetString("FirFilterToArmoniaTransmitterArmoniaWcfNotAvailable", resourceCulture);
            }
        }
        
        internal static string FirFilterToArmoniaTransmitterTransferFailedWithError {
            get {
                return ResourceManager.GetString("FirFilterToArmoniaTransmitterTransferFailedWithError", resourceCulture);
            }
        }
        
        internal static string FirFilterToArmoniaTransmitterTransferSuccessful {
            get {
                return ResourceManager.GetString("FirFilterToArmoniaTransmitterTransferSuccessful", resourceCulture);
            }
        }
        
        internal static string FirOptimizerTitle {
            get {
                return ResourceManager.GetString("FirOptimizerTitle", resourceCulture);
            }
        }
        
        internal static string FirOptimizerTitle3D {
            get {
                return ResourceManager.GetString("FirOptimizerTitle3D", resourceCulture);
            }
        }
        
        internal static string Focus2ProjectFilesDescription {
            get {
                return ResourceManager.GetString("Focus2ProjectFilesDescription", resourceCulture);
            }
        }
        
        internal static string Focus3ProjectFilesDescription {
            get {
                return ResourceManager.GetString("Focus3ProjectFilesDescription", resourceCulture);
            }
        }
        
        internal static string FocusAllProjectFileFormatsDescription {
            get {
                return ResourceManager.GetString("FocusAllProjectFileFormatsDescription", resourceCulture);
            }
        }
        
        internal static string FormCopyAreasAllZones {
            get {
                return ResourceManager.GetString("FormCopyAreasAllZones", resourceCulture);
            }
        }
        
        internal static string Frequency {
            get {
                return ResourceManager.GetString("Frequency", resourceCulture);
            }
        }
        
        internal static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        
        internal static string GlobalFilterLabel {
            get {
                return ResourceManager.GetString("GlobalFilterLabel", resourceCulture);
            }
        }
        
        internal static string HeightLimitDialogTitle {
            get {
                return ResourceManager.GetString("HeightLimitDialogTitle", resourceCulture);
            }
        }
        
        internal static string HumidityHigh {
            get {
                return ResourceManager.GetString("HumidityHigh", resourceCulture);
            }
        }
        
        internal static string HumidityLow {
            get {
                return ResourceManager.GetString("HumidityLow", resourceCulture);
            }
        }
        
        internal static string HumidityStandard {
            get {
                return ResourceManager.GetString("HumidityStandard", resourceCulture);
            }
        }
        
        internal static string ImageFilter {
            get {
                return ResourceManager.GetString("ImageFilter", resourceCulture);
            }
        }
        
        internal static string ImportLicenseMissingSolutionText {
            get {
                return ResourceManager.GetString("ImportLicenseMissingSolutionText", resourceCulture);
            }
        }
        
        internal static string ImportSystemDefinitionDialogTitle {
            get {
                return ResourceManager.GetString("ImportSystemDefinitionDialogTitle", resourceCulture);
            }
        }
        
        internal static string ImportUpdateAndContactGllSuplier {
            get {
                return ResourceManager.GetString("ImportUpdateAndContactGllSuplier", resourceCulture);
            }
        }
        
        internal static string InfoDefaultSettingsOnRestart {
            get {
                return ResourceManager.GetString("InfoDefaultSettingsOnRestart", resourceCulture);
            }
        }
        
        internal static string Input {
            get {
                return ResourceManager.GetString("Input", resourceCulture);
            }
        }
        
        internal static string InsertSystemDefintionTitle {
            get {
                return ResourceManager.GetString("InsertSystemDefintionTitle", resourceCulture);
            }
        }
        
        internal static string LabelDelayAfterXms {
            get {
                return ResourceManager.GetString("LabelDelayAfterXms", resourceCulture);
            }
        }
        
        internal static string LabelDistributionClassWidth {
            get {
                return ResourceManager.GetString("LabelDistributionClassWidth", resourceCulture);
            }
        }
        
        internal static string LabelEarHeights {
            get {
                return ResourceManager.GetString("LabelEarHeights", resourceCulture);
            }
        }
        
        internal static string LabelGridSizeManual {
            get {
                return ResourceManager.GetString("LabelGridSizeManual", resourceCulture);
            }
        }
        
        internal static string LabelHeightLimits {
            get {
                return ResourceManager.GetString("LabelHeightLimits", resourceCulture);
            }
        }
        
        internal static string LabelLength {
            get {
                return ResourceManager.GetString("LabelLength", resourceCulture);
            }
        }
        
        internal static string LabelLineLength {
            get {
                return ResourceManager.GetString("LabelLineLength", resourceCulture);
            }
        }
        
        internal static string LabelLowerHeightLimit {
            get {
                return ResourceManager.GetString("LabelLowerHeightLimit", resourceCulture);
            }
        }
        
        internal static string LabelNoActiveSoundSources {
            get {
                return ResourceManager.GetString("LabelNoActiveSoundSources", resourceCulture);
            }
        }
        
        internal static string LabelNoFilterAvailable {
            get {
                return ResourceManager.GetString("LabelNoFilterAvailable", resourceCulture);
            }
        }
        
        internal static string LabelNoInputConfigurationAvailable {
            get {
                return ResourceManager.GetString("LabelNoInputConfigurationAvailable", resourceCulture);
            }
        }
        
        internal static string LabelNoReceivers {
            get {
                return ResourceManager.GetString("LabelNoReceivers", resourceCulture);
            }
        }
        
        internal static string LabelNoSoundSources {
            get {
                return ResourceManager.GetString("LabelNoSoundSources", resourceCulture);
            }
        }
        
        internal static string LabelPosX {
            get {
                return ResourceManager.GetString("LabelPosX", resourceCulture);
            }
        }
        
        internal static string LabelPosY {
            get {
                return ResourceManager.GetString("LabelPosY", resourceCulture);
            }
        }
        
        internal static string LabelPosZ {
            get {
                return ResourceManager.GetString("LabelPosZ", resourceCulture);
            }
        }
        
        internal static string LabelRelativeMappingRange {
            get {
                return ResourceManager.GetString("LabelRelativeMappingRange", resourceCulture);
            }
        }
        
        internal static string LabelRenameCurrentAreaGroup {
            get {
                return ResourceManager.GetString("LabelRenameCurrentAreaGroup", resourceCulture);
            }
        }
        
        internal static string LabelRenameCurrentSourceGroup {
            get {
                return ResourceManager.GetString("LabelRenameCurrentSourceGroup", resourceCulture);
            }
        }
        
        internal static string LabelStoreCurrentAreaGroup {
            get {
                return ResourceManager.GetString("LabelStoreCurrentAreaGroup", resourceCulture);
            }
        }
        
        internal static string LabelStoreCurrentSourceGroup {
            get {
                return ResourceManager.GetString("LabelStoreCurrentSourceGroup", resourceCulture);
            }
        }
        
        internal static string LabelTemperatureWithUnit {
            get {
                return ResourceManager.GetString("LabelTemperatureWithUnit", resourceCulture);
            }
        }
        
        internal static string LabelUpperHeightLimit {
            get {
                return ResourceManager.GetString("LabelUpperHeightLimit", resourceCulture);
            }
        }
        
        internal static string LabelVersion {
            get {
                return ResourceManager.GetString("LabelVersion", resourceCulture);
            }
        }
        
        internal static string LabelX {
            get {
                return ResourceManager.GetString("LabelX", resourceCulture);
            }
        }
        
        internal static string LabelY {
            get {
                return ResourceManager.GetString("LabelY", resourceCulture);
            }
        }
        
        internal static string LimitsError {
            get {
                return ResourceManager.GetString("LimitsError", resourceCulture);
            }
        }
        
        internal static string LimitsErrorMaxBoxCountByType {
            get {
                return ResourceManager.GetString("LimitsErrorMaxBoxCountByType", resourceCulture);
            }
        }
        
        internal static string LimitsErrorMaxTiltAngle {
            get {
                return ResourceManager.GetString("LimitsErrorMaxTiltAngle", resourceCulture);
            }
        }
        
        internal static string LimitsErrorMaxWeight {
            get {
                return ResourceManager.GetString("LimitsErrorMaxWeight", resourceCulture);
            }
        }
        
        internal static string LimitsErrorMinTiltAngle {
            get {
                return ResourceManager.GetString("LimitsErrorMinTiltAngle", resourceCulture);
            }
        }
        
        internal static string LimitsLowerHeightLimit {
            get {
                return ResourceManager.GetString("LimitsLowerHeightLimit", resourceCulture);
            }
        }
        
        internal static string LimitsPositiveHeadroom {
            get {
                return ResourceManager.GetString("LimitsPositiveHeadroom", resourceCulture);
            }
        }
        
        internal static string LimitsUnknownError {
            get {
                return ResourceManager.GetString("LimitsUnknownError", resourceCulture);
            }
        }
        
        internal static string LimitsUpperHeightLimit {
            get {
                return ResourceManager.GetString("LimitsUpperHeightLimit", resourceCulture);
            }
        }
        
        internal static string LimitsWarning {
            get {
                return ResourceManager.GetString("LimitsWarning", resourceCulture);
            }
        }
        
        internal static string LimitsWarningFilterInStandardMode {
            get {
                return ResourceManager.GetString("LimitsWarningFilterInStandardMode", resourceCulture);
            }
        }
        
        internal static string LimitsWarningSoundSourceRecommendsNewerProgramVersion {
            get {
                return ResourceManager.GetString("LimitsWarningSoundSourceRecommendsNewerProgramVersion", resourceCulture);
            }
        }
        
        internal static string MappingWeightingDirectSplAWeight {
            get {
                return ResourceManager.GetString("MappingWeightingDirectSplAWeight", resourceCulture);
            }
        }
        
        internal static string MappingWeightingDirectSplZ {
            get {
                return ResourceManager.GetString("MappingWeightingDirectSplZ", resourceCulture);
            }
        }
        
        internal static string MappingWeightingSnRatio {
            get {
                return ResourceManager.GetString("MappingWeightingSnRatio", resourceCulture);
            }
        }
        
        internal static string MessageBoxSaveChanges {
            get {
                return ResourceManager.GetString("MessageBoxSaveChanges", resourceCulture);
            }
        }
        
        internal static string MessageMessage {
            get {
                return ResourceManager.GetString("MessageMessage", resourceCulture);
            }
        }
        
        internal static string MessageNoMessages {
            get {
                return ResourceManager.GetString("MessageNoMessages", resourceCulture);
            }
        }
        
        internal static string MessageType {
            get {
                return ResourceManager.GetString("MessageType", resourceCulture);
            }
        }
        
        internal static string MessageTypeError {
            get {
                return ResourceManager.GetString("MessageTypeError", resourceCulture);
            }
        }
        
        internal static string MessageTypeInfo {
            get {
                return ResourceManager.GetString("MessageTypeInfo", resourceCulture);
            }
        }
        
        internal static string MessageTypeProgress {
            get {
                return ResourceManager.GetString("MessageTypeProgress", resourceCulture);
            }
        }
        
        internal static string MessageTypeSuccess {
            get {
                return ResourceManager.GetString("MessageTypeSuccess", resourceCulture);
            }
        }
        
        internal static string MessageTypeWarning {
            get {
                return ResourceManager.GetString("MessageTypeWarning", resourceCulture);
            }
        }
        
        internal static string Modified {
            get {
                return ResourceManager.GetString("Modified", resourceCulture);
            }
        }
        
        internal static string MoveActiveSoundSourcesWindowTitle {
            get {
                return ResourceManager.GetString("MoveActiveSoundSourcesWindowTitle", resourceCulture);
            }
        }
        
        internal static string NoiseLevel {
            get {
                return ResourceManager.GetString("NoiseLevel", resourceCulture);
            }
        }
        
        internal static string NoiseLevelBroadband {
            get {
                return ResourceManager.GetString("NoiseLevelBroadband", resourceCulture);
            }
        }
        
        internal static string NotAvailable {
            get {
                return ResourceManager.GetString("NotAvailable", resourceCulture);
            }
        }
        
        internal static string NumberOfFilesFormat {
            get {
                return ResourceManager.GetString("NumberOfFilesFormat", resourceCulture);
            }
        }
        
        internal static string NumberOfSoundSourcesOverallFormat {
            get {
                return ResourceManager.GetString("NumberOfSoundSourcesOverallFormat", resourceCulture);
            }
        }
        
        internal static string OpenProjectTitle {
            get {
                return ResourceManager.GetString("OpenProjectTitle", resourceCulture);
            }
        }
        
        internal static string OptionsCalculationParameters {
            get {
                return ResourceManager.GetString("OptionsCalculationParameters", resourceCulture);
            }
        }
        
        internal static string OptionsEnvironment {
            get {
                return ResourceManager.GetString("OptionsEnvironment", resourceCulture);
            }
        }
        
        internal static string OptionsFrequencyResponse {
            get {
                return ResourceManager.GetString("OptionsFrequencyResponse", resourceCulture);
            }
        }
        
        internal static string OptionsGridAndSnapping {
            get {
                return ResourceManager.GetString("OptionsGridAndSnapping", resourceCulture);
            }
        }
        
        internal static string OptionsLevelView {
            get {
                return ResourceManager.GetString("OptionsLevelView", resourceCulture);
            }
        }
        
        internal static string OptionsMappingColors {
            get {
                return ResourceManager.GetString("OptionsMappingColors", resourceCulture);
            }
        }
        
        internal static string OptionsTimeResponse {
            get {
                return ResourceManager.GetString("OptionsTimeResponse", resourceCulture);
            }
        }
        
        internal static string OptionsView {
            get {
                return ResourceManager.GetString("OptionsView", resourceCulture);
            }
        }
        
        internal static string PictureSaved {
            get {
                return ResourceManager.GetString("PictureSaved", resourceCulture);
            }
        }
        
        internal static string PluginApiConfigurationChangeValidationErrorIntro {
            get {
                return ResourceManager.GetString("PluginApiConfigurationChangeValidationErrorIntro", resourceCulture);
            }
        }
        
        internal static string PluginApiConfigurationChangeValidationErrorOutroRejection {
            get {
                return ResourceManager.GetString("PluginApiConfigurationChangeValidationErrorOutroRejection", resourceCulture);
            }
        }
        
        internal static string PluginApiConfigurationChangeValidationErrorSetElements {
            get {
                return ResourceManager.GetString("PluginApiConfigurationChangeValidationErrorSetElements", resourceCulture);
            }
        }
        
        internal static string PluginApiConfigurationChangeValidationErrorSetSplayAngle {
            get {
                return ResourceManager.GetString("PluginApiConfigurationChangeValidationErrorSetSplayAngle", resourceCulture);
            }
        }
        
        internal static string PluginApiConfigurationChangeValidationErrorTitle {
            get {
                return ResourceManager.GetString("PluginApiConfigurationChangeValidationErrorTitle", resourceCulture);
            }
        }
        
        internal static string PressuresHigh {
            get {
                return ResourceManager.GetString("PressuresHigh", resourceCulture);
            }
        }
        
        internal static string PressuresLow {
            get {
                return ResourceManager.GetString("PressuresLow", resourceCulture);
            }
        }
        
        internal static string PressuresStandard {
            get {
                return ResourceManager.GetString("PressuresStandard", resourceCulture);
            }
        }
        
        internal static string ProjectStatus {
            get {
                return ResourceManager.GetString("ProjectStatus", resourceCulture);
            }
        }
        
        internal static string ReadOutTimeResponse {
            get {
                return ResourceManager.GetString("ReadOutTimeResponse", resourceCulture);
            }
        }
        
        internal static string RemoveSystemDefinitionsMessageBoxCaption {
            get {
                return ResourceManager.GetString("RemoveSystemDefinitionsMessageBoxCaption", resourceCulture);
            }
        }
        
        internal static string RemoveSystemDefinitionsMessageBoxText {
            get {
                return ResourceManager.GetString("RemoveSystemDefinitionsMessageBoxText", resourceCulture);
            }
        }
        
        internal static string SecondaryPropertiesTitle {
            get {
                return ResourceManager.GetString("SecondaryPropertiesTitle", resourceCulture);
            }
        }
        
        internal static string SideViewLabel {
            get {
                return ResourceManager.GetString("SideViewLabel", resourceCulture);
            }
        }
        
        internal static string SoundSourceBrowserExportHeading {
            get {
                return ResourceManager.GetString("SoundSourceBrowserExportHeading", resourceCulture);
            }
        }
        
        internal static string SoundSourcesNotLicensedMessageBoxCaption {
            get {
                return ResourceManager.GetString("SoundSourcesNotLicensedMessageBoxCaption", resourceCulture);
            }
        }
        
        internal static string SoundSourcesNotLicensedMessageBoxText {
            get {
                return ResourceManager.GetString("SoundSourcesNotLicensedMessageBoxText", resourceCulture);
            }
        }
        
        internal static string Spacing {
            get {
                return ResourceManager.GetString("Spacing", resourceCulture);
            }
        }
        
        internal static string StackedBoxes {
            get {
                return ResourceManager.GetString("StackedBoxes", resourceCulture);
            }
        }
        
        internal static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        internal static string StatusBarInfoFormatStringPositionWithSpl {
            get {
                return ResourceManager.GetString("StatusBarInfoFormatStringPositionWithSpl", resourceCulture);
            }
        }
        
        internal static string StatusBarInfoFormatStringPositionWithoutSpl {
            get {
                return ResourceManager.GetString("StatusBarInfoFormatStringPositionWithoutSpl", resourceCulture);
            }
        }
        
        internal static string StatusBarInfoFormatStringXyPosition {
            get {
                return ResourceManager.GetString("StatusBarInfoFormatStringXyPosition", resourceCulture);
            }
        }
        
        internal static string StatusBarInfoFormatStringXyPositionWithSpl {
            get {
                return ResourceManager.GetString("StatusBarInfoFormatStringXyPositionWithSpl", resourceCulture);
            }
        }
        
        internal static string StatusLabelMaxInputVoltage {
            get {
                return ResourceManager.GetString("StatusLabelMaxInputVoltage", resourceCulture);
            }
        }
        
        internal static string SylaNorUsersGuide {
            get {
                return ResourceManager.GetString("SylaNorUsersGuide", resourceCulture);
            }
        }
        
        internal static string SystemDefinitionAlreadyImported {
            get {
                return ResourceManager.GetString("SystemDefinitionAlreadyImported", resourceCulture);
            }
        }
        
        internal static string SystemDefinitionsAlreadyImported {
            get {
                return ResourceManager.GetString("SystemDefinitionsAlreadyImported", resourceCulture);
            }
        }
        
        internal static string SystemDefintionFileTypeLabel {
            get {
                return ResourceManager.GetString("SystemDefintionFileTypeLabel", resourceCulture);
            }
        }
        
        internal static string TalnoLiaProjectFilesDescription {
            get {
                return ResourceManager.GetString("TalnoLiaProjectFilesDescription", resourceCulture);
            }
        }
        
        internal static string Text1Of2 {
            get {
                return ResourceManager.GetString("Text1Of2", resourceCulture);
            }
        }
        
        internal static string TextAbout {
            get {
                return ResourceManager.GetString("TextAbout", resourceCulture);
            }
        }
        
        internal static string TextAboveGround {
            get {
                return ResourceManager.GetString("TextAboveGround", resourceCulture);
            }
        }
        
        internal static string TextAboveGroundLowerCase {
            get {
                return ResourceManager.GetString("TextAboveGroundLowerCase", resourceCulture);
            }
        }
        
        internal static string TextAdjustedGainsFormat {
            get {
                return ResourceManager.GetString("TextAdjustedGainsFormat", resourceCulture);
            }
        }
        
        internal static string TextAllAreas {
            get {
                return ResourceManager.GetString("TextAllAreas", resourceCulture);
            }
        }
        
        internal static string TextAllFiles {
            get {
                return ResourceManager.GetString("TextAllFiles", resourceCulture);
            }
        }
        
        internal static string TextAllSources {
            get {
                return ResourceManager.GetString("TextAllSources", resourceCulture);
            }
        }
        
        internal static string TextBottomAngle {
            get {
                return ResourceManager.GetString("TextBottomAngle", resourceCulture);
            }
        }
        
        internal static string TextFormAboutSystemTitle {
            get {
                return ResourceManager.GetString("TextFormAboutSystemTitle", resourceCulture);
            }
        }
        
        internal static string TextGainWasAdjustedToAvailableValueFromPresetFormat {
            get {
                return ResourceManager.GetString("TextGainWasAdjustedToAvailableValueFromPresetFormat", resourceCulture);
            }
        }
        
        internal static string TextGllConfigurationFiles {
            get {
                return ResourceManager.GetString("TextGllConfigurationFiles", resourceCulture);
            }
        }
        
        internal static string TextLoadLoudspeakerConfiguration {
            get {
                return ResourceManager.GetString("TextLoadLoudspeakerConfiguration", resourceCulture);
            }
        }
        
        internal static string TextNoArea {
            get {
                return ResourceManager.GetString("TextNoArea", resourceCulture);
            }
        }
        
        internal static string TextNoSource {
            get {
                return ResourceManager.GetString("TextNoSource", resourceCulture);
            }
        }
        
        internal static string TextOptimizerLowInternalResolutionWarning {
            get {
                return ResourceManager.GetString("TextOptimizerLowInternalResolutionWarning", resourceCulture);
            }
        }
        
        internal static string TextRemoveAudienceAreaGroup {
            get {
                return ResourceManager.GetString("TextRemoveAudienceAreaGroup", resourceCulture);
            }
        }
        
        internal static string TextRemoveSoundSourceGroup {
            get {
                return ResourceManager.GetString("TextRemoveSoundSourceGroup", resourceCulture);
            }
        }
        
        internal static string TextRestartForNewLanguage {
            get {
                return ResourceManager.GetString("TextRestartForNewLanguage", resourceCulture);
            }
        }
        
        internal static string TextSaveFirDataTo {
            get {
                return ResourceManager.GetString("TextSaveFirDataTo", resourceCulture);
            }
        }
        
        internal static string TextSaveXglcConfigTo {
            get {
                return ResourceManager.GetString("TextSaveXglcConfigTo", resourceCulture);
            }
        }
        
        internal static string TextSoundSourcesLimitReached {
            get {
                return ResourceManager.GetString("TextSoundSourcesLimitReached", resourceCulture);
            }
        }
        
        internal static string TextUseOpenSource {
            get {
                return ResourceManager.GetString("TextUseOpenSource", resourceCulture);
            }
        }
        
        internal static string TextWarning {
            get {
                return ResourceManager.GetString("TextWarning", resourceCulture);
            }
        }
        
        internal static string TextWebsite {
            get {
                return ResourceManager.GetString("TextWebsite", resourceCulture);
            }
        }
        
        internal static string TextWeight {
            get {
                return ResourceManager.GetString("TextWeight", resourceCulture);
            }
        }
        
        internal static string TextXglcExportWithGainsGreaterZeroWarning {
            get {
                return ResourceManager.GetString("TextXglcExportWithGainsGreaterZeroWarning", resourceCulture);
            }
        }
        
        internal static string TextXldExportNoSoundSourcesWarning {
            get {
                return ResourceManager.GetString("TextXldExportNoSoundSourcesWarning", resourceCulture);
            }
        }
        
        internal static string TitleFormHeightLimitsBySource {
            get {
                return ResourceManager.GetString("TitleFormHeightLimitsBySource", resourceCulture);
            }
        }
        
        internal static string TitleFormImportSystemDefinitionsFromProject {
            get {
                return ResourceManager.GetString("TitleFormImportSystemDefinitionsFromProject", resourceCulture);
            }
        }
        
        internal static string TitleFormImportSystemDefinitionsManual {
            get {
                return ResourceManager.GetString("TitleFormImportSystemDefinitionsManual", resourceCulture);
            }
        }
        
        internal static string WarningCleanInitialSearchDirectory {
            get {
                return ResourceManager.GetString("WarningCleanInitialSearchDirectory", resourceCulture);
            }
        }
        
        internal static string WarningIntersectingAreasSideView {
            get {
                return ResourceManager.GetString("WarningIntersectingAreasSideView", resourceCulture);
            }
        }
        
        internal static string WarningPluginPersistenceDataMissingDuringProjectLoad {
            get {
                return ResourceManager.GetString("WarningPluginPersistenceDataMissingDuringProjectLoad", resourceCulture);
            }
        }
        
        internal static string FormCopySetupCaption {
            get {
                return ResourceManager.GetString("FormCopySetupCaption", resourceCulture);
            }
        }
        
        internal static string FormNewsletterRegistrationCaption {
            get {
                return ResourceManager.GetString("FormNewsletterRegistrationCaption", resourceCulture);
            }
        }
        
        internal static string FormNewsletterRegistrationSignUp {
            get {
                return ResourceManager.GetString("FormNewsletterRegistrationSignUp", resourceCulture);
            }
        }
        
        internal static string FormNewsletterRegistrationText {
            get {
                return ResourceManager.GetString("FormNewsletterRegistrationText", resourceCulture);
            }
        }
        
        internal static string WebsiteBelrerexNewsletter {
            get {
                return ResourceManager.GetString("WebsiteBelrerexNewsletter", resourceCulture);
            }
        }
        
        internal static string WebsiteBrisaTroNews {
            get {
                return ResourceManager.GetString("WebsiteBrisaTroNews", resourceCulture);
            }
        }
        
        internal static string WebsiteTalnoLia {
            get {
                return ResourceManager.GetString("WebsiteTalnoLia", resourceCulture);
            }
        }
        
        internal static string WebsiteTelvetixFocus {
            get {
                return ResourceManager.GetString("WebsiteTelvetixFocus", resourceCulture);
            }
        }
        
        internal static string WindowLayoutsEq {
            get {
                return ResourceManager.GetString("WindowLayoutsEq", resourceCulture);
            }
        }
        
        internal static string WindowLayoutsFrequencyResponse {
            get {
                return ResourceManager.GetString("WindowLayoutsFrequencyResponse", resourceCulture);
            }
        }
        
        internal static string WindowLayoutsGeometry {
            get {
                return ResourceManager.GetString("WindowLayoutsGeometry", resourceCulture);
            }
        }
        
        internal static string WindowLayoutsOverwrite {
            get {
                return ResourceManager.GetString("WindowLayoutsOverwrite", resourceCulture);
            }
        }
        
        internal static string WindowLayoutsRemove {
            get {
                return ResourceManager.GetString("WindowLayoutsRemove", resourceCulture);
            }
        }
        
        internal static string WindowTitleSaveImageAs {
            get {
                return ResourceManager.GetString("WindowTitleSaveImageAs", resourceCulture);
            }
        }
        
        internal static string WindowTitleSaveProjectAs {
            get {
                return ResourceManager.GetString("WindowTitleSaveProjectAs", resourceCulture);
            }
        }
        
        internal static string WindowTitleSaveReportAs {
            get {
                return ResourceManager.GetString("WindowTitleSaveReportAs", resourceCulture);
            }
        }
    }
}
