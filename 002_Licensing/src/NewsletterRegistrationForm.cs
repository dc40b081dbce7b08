using System;
using System.Windows.Forms;
using BRASATRA.Focus;
using BRASATRA.Focus.Properties;

namespace Licensing
{
    /// <summary>
    /// The newsletter registration prompt shown at start while Settings.Default.ShowFormNewsletterRegistration is
    /// on (TelvetixFocusProductInfo.OnStartup). Sign up runs the handler given (the product opens its newsletter
    /// page) and turns the prompt off; closing the form leaves it on for the next start.
    /// </summary>
    internal class NewsletterRegistrationForm : Form
    {
        private readonly EventHandler signUp;

        private NewsletterRegistrationForm(EventHandler signUp)
        {
            this.signUp = signUp;
            Text = Strings.FormNewsletterRegistrationCaption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new System.Drawing.Size(320, 90);
            Label label = new Label { Text = Strings.FormNewsletterRegistrationText, Left = 12, Top = 12, Width = 296, Height = 30 };
            Button signUpButton = new Button { Text = Strings.FormNewsletterRegistrationSignUp, Left = 152, Top = 52, Width = 75 };
            Button cancelButton = new Button { Text = Strings.CommonLabelCancel, Left = 233, Top = 52, Width = 75, DialogResult = DialogResult.Cancel };
            signUpButton.Click += OnSignUpClick;
            Controls.Add(label);
            Controls.Add(signUpButton);
            Controls.Add(cancelButton);
            AcceptButton = signUpButton;
            CancelButton = cancelButton;
        }

        public static void Prompt(EventHandler signUp)
        {
            using (NewsletterRegistrationForm form = new NewsletterRegistrationForm(signUp))
            {
                form.ShowDialog();
            }
        }

        private void OnSignUpClick(object sender, EventArgs e)
        {
            Settings.Default.ShowFormNewsletterRegistration = false;
            Settings.Default.Save();
            signUp(this, e);
            DialogResult = DialogResult.OK;
        }
    }
}
