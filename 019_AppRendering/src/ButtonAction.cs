namespace s4dtd
{
    #region Using Directives


    #endregion

    /// <summary>
    /// Maps handles to the button and phase that trigger them (002's names where it calls them).
    /// </summary>
    public enum ActionKind
    {
        LeftClick,
        MiddleDown,
        RightClick,
        WheelUp,
        WheelDown,
        LeftUp,
        RightButtonMenu,
        Hover,
        LeftDrag,
        MiddleHandle,
        RightHandle,
    }
}
