/*
 * Local enum of UI color roles used as keys in IGuiTheme.SetTheme; it shares its name with
 * System.Drawing.SystemColors.
 */
namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  /// <summary>
  /// Values run implicitly from ActiveBorder as zero upward, so inserting a member shifts all later
  /// values.
  /// </summary>
  public enum SystemColors
  {
    ActiveBorder,
    ActiveCaption,
    ActiveCaptionText,
    AppWorkspace,
    Control,
    ControlDark,
    ControlDarkDark,
    ControlLight,
    ControlLightLight,
    ControlText,
    Desktop,
    FixedSingleBorder,
    GradientActiveCaption,
    GradientInActiveCaption,
    GrayText,
    Highlight,
    HighlightText,
    HotTracking,
    InActiveBorder,
    InActiveCaption,
    InActiveCaptionText,
    InfoBackground,
    InfoText,
    Menu,
    MenuBar,
    MenuHighLight,
    MenuText,
    ScrollBar,
    Window,
    WindowFrame,
    WindowText
  }
}
