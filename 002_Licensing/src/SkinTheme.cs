using WeifenLuo.WinFormsUI.Docking;

namespace Licensing
{
    /// <summary>
    /// The dock panel's look: the program's skin (the colours set up with the main window) and its own
    /// tab strips; the other parts are the dock library's plain ones. DockPanelSuite 3 takes these as a
    /// theme, which a dock panel must have before a window is shown in it.
    /// </summary>
    internal class SkinTheme : ThemeBase
    {
        public SkinTheme(DockPanelSkin skin, DockPanelExtender.IDockPaneStripFactory paneStripFactory)
        {
            Skin = skin;
            // A new dock panel holds the library's default theme, whose parts are not public one by one.
            DockPanelExtender defaults = new DockPanel().Theme.Extender;
            Extender.AutoHideStripFactory = defaults.AutoHideStripFactory;
            Extender.AutoHideWindowFactory = defaults.AutoHideWindowFactory;
            Extender.DockIndicatorFactory = defaults.DockIndicatorFactory;
            Extender.DockOutlineFactory = defaults.DockOutlineFactory;
            Extender.DockPaneCaptionFactory = defaults.DockPaneCaptionFactory;
            Extender.DockPaneFactory = defaults.DockPaneFactory;
            Extender.DockPaneSplitterControlFactory = defaults.DockPaneSplitterControlFactory;
            Extender.DockWindowFactory = defaults.DockWindowFactory;
            Extender.FloatWindowFactory = defaults.FloatWindowFactory;
            Extender.PaneIndicatorFactory = defaults.PaneIndicatorFactory;
            Extender.PanelIndicatorFactory = defaults.PanelIndicatorFactory;
            Extender.WindowSplitterControlFactory = defaults.WindowSplitterControlFactory;
            Extender.DockPaneStripFactory = paneStripFactory;
        }
    }
}
