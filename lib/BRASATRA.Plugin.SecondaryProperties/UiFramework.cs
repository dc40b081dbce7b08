using System;

namespace BRASATRA.Plugin.SecondaryProperties
{
    [Flags]
    public enum UiFramework
    {
        Windows = 1,
        Wpf = 2,
    }
}
