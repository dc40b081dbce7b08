namespace App.Rendering
{
    #region Using Directives

    using Model;
    using System;

    #endregion

    /// <summary>
    /// Tool registry that reports activation changes.
    /// </summary>
    public interface ITool
    {
        Boolean TryActivate(ToolInfo tool);

        #region Events

        event Action<ToolInfo> Activated;
        event Action<ToolInfo> Deactivated;

        #endregion

    }
}
