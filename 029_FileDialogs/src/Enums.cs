using System;

namespace FileDialogs
{
    /// <summary>
    /// Horizontal placement of an element, from the leading edge to a full stretch.
    /// </summary>
    public enum Alignment
    {
        Leading, Center, Trailing, Stretch
    }
    public enum ActionResult
    {
        Success, Failure, Pending, Cancelled
    }
    public enum DisplayMode
    {
        Single, Multiple, Folder, Custom
    }
}
