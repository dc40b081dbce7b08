namespace App.Rendering
{
    #region Using Directives

    using Math2;
    using Model;
    using S4.Core.Data.Objects;
    using global::Geometry;
    using System;

    #endregion

    /// <summary>
    /// Base of the edit modes; every input hook does nothing unless a mode overrides it.
    /// </summary>
    internal abstract class EditState : StateBase
    {
        #region Virtual Methods

        public virtual void OnPointerDown(InputAction input) { }

        public virtual void OnPointerUp(InputAction input) { }

        public virtual void OnPointerClick(InputAction input) { }

        public virtual void OnCancel() { }

        public virtual void OnDrag(Vector position, Vector screenPosition) { }

        public virtual void OnEscape() { }

        public virtual void OnObjectRemoved(Handle id) { }

        public virtual Boolean TryGetSelection(out SelectionInfo selection) { selection = null; return false; }

        public virtual void OnObjectChanged(Handle id) { }

        #endregion
    }
}
