namespace App.Rendering
{
    #region Using Directives


    #endregion

    /// <summary>
    /// Maps handles to the button and phase that trigger them.
    /// </summary>
    public enum ButtonAction
    {
        LeftDown,
        MiddleDown,
        RightDown,
        ExtraDown1,
        ExtraDown2,
        LeftUp,
        MiddleUp,
        Click,
        LeftHandle,
        MiddleHandle,
        RightHandle,
    }
}
