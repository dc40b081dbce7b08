using System;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>Hands a text box's text on when the user leaves the box or confirms it with Enter.</summary>
    public static class TextBoxCommit
    {
        /// <summary>Applies the text when the text box loses the focus.</summary>
        public static void ApplyOnLeave(TextBox textBox, Action<string> apply)
        {
            textBox.Leave += (sender, e) => apply(textBox.Text);
        }

        /// <summary>Applies the text when Enter is pressed in the text box.</summary>
        public static void ApplyOnEnter(TextBox textBox, Action<string> apply)
        {
            textBox.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    apply(textBox.Text);
                }
            };
        }
    }
}
