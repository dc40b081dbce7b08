namespace App.Rendering
{
    #region Using Directives

    using Math2;
    using System;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// Shape registry with hit testing and local coordinate conversion.
    /// </summary>
    internal interface IEditEngine
    {
        void AddTree(IEditNode node);

        void RemoveTree(Handle id);

        #region Events

        event Action<Handle> ObjectChanged;

        #endregion

        void SetScale(Double scaleX, Double scaleY);

        Tuple<IEditNode, IEditTarget> PickAt(SortedSet<Int32> depths, Boolean allDepths, Vector position);

        Vector ToLocal(Handle id, Vector point);
    }
}
