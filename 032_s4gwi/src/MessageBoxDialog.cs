/*
 * Wraps the Windows Forms message box behind the platform-neutral dialog model. Callers set the
 * buttons, icon, text and caption. Show then converts the button and icon kinds to their Windows
 * Forms counterparts, displays the box modally and maps the pressed button back to a
 * MessageResult. Unknown enum values fall back to defaults instead of throwing.
 */
using System.Windows.Forms;

using FileDialogs;

namespace s4gwi
{
    public class MessageBoxDialog : MessageBoxDialogBase
    {
        /// <summary>
        /// These defaults give a plain box with only an OK button, no icon, and empty text and
        /// caption, so Show works even if no property is set.
        /// </summary>
        public MessageBoxDialog()
        {
            Icon = MessageIconKind.None;
            Text = string.Empty;
            Caption = string.Empty;
            Buttons = MessageButtonsKind.Ok;
        }

        private MessageButtonsKind buttonsKind;

        public MessageButtonsKind Buttons
        {
            get { return buttonsKind; }
            set { buttonsKind = value; }
        }

        private MessageIconKind iconKind;

        public MessageIconKind Icon
        {
            get { return iconKind; }
            set { iconKind = value; }
        }

        private string text;

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        private string caption;

        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        /// <summary>
        /// Both conversions happen before the box appears, and ShowMessage blocks until the user
        /// answers.
        /// </summary>
        public MessageResult Show()
        {
            var buttons = GetButtons();
            var icon = GetIcon();
            return ShowMessage(buttons, icon);
        }

        private MessageResult ShowMessage(MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Any result other than OK, Yes, No or Cancel is also reported as Cancel, so callers
            // only ever see these four values.
            switch (MessageBox.Show(Text, Caption, buttons, icon))
            {
                case DialogResult.OK:
                    return MessageResult.Ok;
                case DialogResult.Yes:
                    return MessageResult.Yes;
                case DialogResult.No:
                    return MessageResult.No;
                case DialogResult.Cancel:
                    return MessageResult.Cancel;
                default:
                    return MessageResult.Cancel;
            }
        }

        private MessageBoxIcon GetIcon()
        {
            // Info shows the Asterisk icon, Critical the Hand icon and Warning the Exclamation
            // icon; an unlisted kind shows no icon.
            switch (Icon)
            {
                case MessageIconKind.None:
                    return MessageBoxIcon.None;
                case MessageIconKind.Info:
                    return MessageBoxIcon.Asterisk;
                case MessageIconKind.Critical:
                    return MessageBoxIcon.Hand;
                case MessageIconKind.Warning:
                    return MessageBoxIcon.Exclamation;
                default:
                    return MessageBoxIcon.None;
            }
        }

        private MessageBoxButtons GetButtons()
        {
            // An unlisted kind falls back to a single OK button, matching the constructor's
            // default.
            switch (Buttons)
            {
                case MessageButtonsKind.Ok:
                    return MessageBoxButtons.OK;
                case MessageButtonsKind.OkCancel:
                    return MessageBoxButtons.OKCancel;
                case MessageButtonsKind.YesNo:
                    return MessageBoxButtons.YesNo;
                case MessageButtonsKind.YesNoCancel:
                    return MessageBoxButtons.YesNoCancel;
                default:
                    return MessageBoxButtons.OK;
            }
        }
    }
}
