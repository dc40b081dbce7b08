/*
 * Maps a requested settings interface type to a new instance of the matching WinForms control, one
 * of four. Any other type, including null, throws a plain Exception that names it.
 */
using System;
using S4.SignalNetwork.Objects.Interfaces;

namespace AreaSettingsUi
{
    // Creates user interfaces.
    public class GuiFactory : IGuiFactory
    {
        public object CreateGui(Type type)
        {
            if (type == typeof(ISettingsLayout))
                return new SettingsEditor();
            if (type == typeof(IGlobalSettings))
                return new GlobalSettingsEditor();
            if (type == typeof(IAreaSettingsView))
                return new AreaListPanel();
            if (type == typeof(IAreaSetting))
                return new SingleAreaSettingEditor();
            throw new Exception(
                "Cannot create GUI object of type " + type + ".");
        }
    }
}
