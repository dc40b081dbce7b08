namespace BRASATRA.Focus.Model
{
    /// <summary>
    /// Indicates during which step of the project changed event the changes have been made
    /// </summary>
    public enum ProjectChangedStage
    {
        ///<summary>Nothing is specified </summary>
        None = 0,
        /// <summary> Drawing a new object is in progress </summary>
        DrawingObject,
        /// <summary> Drawing a new object was finished </summary>
        FinishedDrawing,
        /// <summary> The mouse pointer is in the focus area but is currently not dragging </summary>
        MouseMove,
        /// <summary> The mouse cursor left the canvas </summary>
        MouseLeave,
        /// <summary> The user clicked, but did not drag the mouse </summary>
        ClickOnly,
        /// <summary> Changes are in progress because the mouse button is down </summary>
        Drag,
        /// <summary> The user was dragging objects and released it, theMouse-Button is up </summary>
        FinishedDragging,
        /// <summary> Changes are made from the UI in settings or parameters </summary>
        FromGUI,
        /// <summary> Only selecting objects, not effecting AFTER application </summary>
        SelectedFromGUIShowObjectList,
        /// <summary> Only selecting objects, not effecting AFTER application </summary>
        SelectedFromGUIHideObjectList,
        /// <summary>
        /// Requests that the property view open for the selected objects.
        /// </summary>
        ExplicitShowObjectProperties,
        /// <summary> Changes made by undoing an earlier step </summary>
        Undo,
        /// <summary> Changes made by redoing an undone step </summary>
        Redo
    }
}
