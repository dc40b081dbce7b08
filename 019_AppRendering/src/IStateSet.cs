namespace App.Rendering
{
    #region Using Directives

    using global::Geometry;

    #endregion

    /// <summary>
    /// Lets states reach each other to switch modes.
    /// </summary>
    internal interface IStateSet
    {
        EditState MoveState { get; }

        EditState SelectState { get; }

        ScaleState ScaleState { get; }

    }
}
