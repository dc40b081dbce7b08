namespace App.Rendering
{
    #region Using Directives

    using Math2;
    using Model;
    using System;

    #endregion

    /// <summary>
    /// A node's coordinate transform and its unit.
    /// </summary>
    public interface IEditTransform
    {
        Double Scale { get; }

        LengthUnit Kind { get; }

        event Action Changed;
        Vector Apply(Vector point);
    }
}
