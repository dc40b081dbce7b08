namespace FileDialogs
{
    /// <summary>
    /// A message box: its buttons, icon, caption and text, and Show, which returns the answer.
    /// </summary>
    public interface MessageBoxDialogBase
    {
        MessageButtonsKind Buttons { get; set; }

        MessageIconKind Icon { get; set; }

        string Caption { get; set; }

        string Text { get; set; }

        MessageResult Show();
    }
}
