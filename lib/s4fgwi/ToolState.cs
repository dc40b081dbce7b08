namespace s4fgwi
{
    /// <summary>Whether the top view's selection is locked and whether a selection is being made.</summary>
    public class ToolState : s4fgi.IToolState
    {
        public bool IsLocked { get; set; }
        public bool IsSelecting { get; set; }
    }
}
