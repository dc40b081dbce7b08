using System;

namespace FileDialogs
{
    /// <summary>
    /// The buttons a message box offers.
    /// </summary>
    public enum MessageButtonsKind
    {
        Ok, OkCancel, YesNo, YesNoCancel
    }
    public enum MessageResult
    {
        Ok, Yes, No, Cancel
    }
    public enum MessageIconKind
    {
        None, Info, Critical, Warning
    }
}
