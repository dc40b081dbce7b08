namespace s4dtd
{
    #region Using Directives

    using s4dtg;
    using System;

    #endregion

    /// <summary>
    /// Tool registry that reports activation changes (the keys held down in a view).
    /// </summary>
    public interface IGridContext
    {
        Boolean TryActivate(KeyCode tool);

        #region Events

        event Action<KeyCode> Activated;
        event Action<KeyCode> Deactivated;

        #endregion

    }
}
