namespace FileDialogs
{
    /// <summary>
    /// Display settings of a dialog, along with its current status.
    /// </summary>
    public interface IDialogLayout
    {
        Alignment Anchor { get; set; }

        DisplayMode DisplayMode { get; set; }

        string Caption { get; set; }

        string ToolTip { get; set; }

        ActionResult GetStatus();
    }
}
