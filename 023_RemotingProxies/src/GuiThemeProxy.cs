/*
 * Passes theme queries and theme changes to a wrapped IGuiTheme from an object marshaled by
 * reference.
 */
using System.Collections.Generic;
using System.Drawing;
using BRASATRA.SoundSources.DllInterfaceTypes;

namespace RemotingProxies;

public class GuiThemeProxy : System.MarshalByRefObject, IGuiTheme
{
    private readonly IGuiTheme guiTheme;

    public GuiThemeProxy(IGuiTheme reference)
    {
        guiTheme = reference;
    }

    public IList<string> AvailableThemes
    {
        get
        {
            // The wrapped list is returned as is; this proxy does not copy it.
            return guiTheme.AvailableThemes;
        }
    }

    public void SetTheme(
        string themeName,
        Dictionary<BRASATRA.SoundSources.DllInterfaceTypes.SystemColors, Color> colors)
    {
        guiTheme.SetTheme(themeName, colors);
    }
}
