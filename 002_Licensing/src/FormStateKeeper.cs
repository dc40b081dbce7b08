/*
 * Saves a form's window state and bounds when the form closes and restores them when it loads. The
 * values are keyed by the form's name in one property store shared by all keepers. The constructor
 * hooks both events, so creating a keeper with its form is enough. The positionOnly variant keeps
 * only the state and the location.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Licensing
{
    internal class FormStateKeeper
  {
    /// <summary>
    /// Created on first use through AppSettings and shared by every instance.
    /// </summary>
    private static Persistence2.PropertyStore appSettings;
    private readonly Form form;
    private string formName;
    private readonly bool positionOnly;

    public FormStateKeeper(Form form)
    {
      this.form = form;
      this.positionOnly = false;
      this.form.Load += new System.EventHandler(this.OnFormLoad);
            this.form.FormClosed += new FormClosedEventHandler(this.OnFormClosed);
    }
    public FormStateKeeper(Form form, bool positionOnly)
      : this(form)
    {
      this.positionOnly = positionOnly;
    }

    public static Persistence2.PropertyStore AppSettings
    {
      get
      {
        if (FormStateKeeper.appSettings == null)
          FormStateKeeper.appSettings = new Persistence2.PropertyStore();
        return FormStateKeeper.appSettings;
      }
    }

    private void OnFormClosed(object sender, FormClosedEventArgs e)
    {
      // When the form is maximized, RestoreBounds is saved, so a later load gets the normal size
      // and place rather than the full-screen bounds.
      Rectangle rectangle = this.form.WindowState == FormWindowState.Maximized ? this.form.RestoreBounds : this.form.DesktopBounds;
      // A minimized form writes nothing, so the previously saved values stay.
      if (this.form.WindowState == FormWindowState.Minimized)
        return;
      this.WriteValue("WindowState", (int) this.form.WindowState);
      this.WriteValue("X", rectangle.X);
      this.WriteValue("Y", rectangle.Y);
      if (this.positionOnly)
        return;
      this.WriteValue("Width", rectangle.Width);
      this.WriteValue("Height", rectangle.Height);
    }

    private void WriteValue(string key, int value)
    {
      // Keys join the form name and the setting with a dot, so a form named MainForm stores
      // MainForm.X.
      FormStateKeeper.AppSettings.SetValue(string.Format("{0}.{1}", this.formName, key), value);
    }

    private int ReadValue(string key, int defaultValue)
    {
      return FormStateKeeper.AppSettings.GetValue(string.Format("{0}.{1}", this.formName, key), defaultValue);
    }

    private void OnFormLoad(object sender, System.EventArgs e)
    {
      // The name is read once, on load: the keeper is made before InitializeComponent names the form, and
      // renaming the form later does not change the keys.
      this.formName = this.form.Name;
      // Each read falls back to the form's current value, so a form with nothing saved keeps its
      // designer state and bounds.
      FormWindowState formWindowState = (FormWindowState) this.ReadValue("WindowState", (int) this.form.WindowState);
      Rectangle rectangle = this.form.WindowState == FormWindowState.Maximized ? this.form.RestoreBounds : this.form.DesktopBounds;
      int x = this.ReadValue("X", rectangle.X);
      int y = this.ReadValue("Y", rectangle.Y);
      int width = this.positionOnly ? rectangle.Width : this.ReadValue("Width", rectangle.Width);
      int height = this.positionOnly ? rectangle.Height : this.ReadValue("Height", rectangle.Height);
      Rectangle screenBounds = Screen.GetBounds(new Point(x, y));
      // Only an x past the right edge of the chosen screen is corrected. For example, with a
      // screen at X 0 and width 1920, a saved x of 2000 moves the form to that screen's top-left
      // corner.
      if (x > screenBounds.X + screenBounds.Width)
      {
        x = screenBounds.X;
        y = screenBounds.Y;
      }
      this.form.DesktopBounds = new Rectangle(x, y, width, height);
      // The saved state is applied last, after the bounds have been placed.
      this.form.WindowState = formWindowState;
    }
  }
}
