/*
 * Base of the editor's pointer states: every input handler does nothing by default, so each state
 * overrides only the inputs it reacts to.
 */
namespace s4dtd
{
    #region Using Directives

    using Agents;
    using S4.Core;
    using s4dtg;
    using System;

    #endregion

    internal abstract class EditState : State
    {
        #region Virtual Methods

        public virtual void OnPointerDown(EventClickMouseButton input) { }

        public virtual void OnPointerUp(EventClickMouseButton input) { }

        public virtual void OnPointerClick(EventClickMouseButton input) { }

        public virtual void OnCancel() { }

        public virtual void OnDrag(Point2D position, Point2D screenPosition) { }

        public virtual void OnEscape() { }

        public virtual void OnObjectRemoved(ObjectId id) { }

        /// <summary>
        /// By default there is no selection: it is set to null and false is returned.
        /// </summary>
        public virtual Boolean TryGetSelection(out ChangeLogBase selection) { selection = null; return false; }

        public virtual void OnObjectChanged(ObjectId id) { }

        #endregion
    }
}
