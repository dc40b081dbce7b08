/*
 * Adds an alpha slider to the framework colour editor's dropdown. EditValue builds one ColorUiHost
 * per editor on first use. The host creates the base editor's private nested ColorUI control by
 * reflection and docks a 28-pixel panel on its right, holding a vertical 0–255 track bar and a
 * label. It forwards Start, End and Value to the control's own members through reflection handles
 * cached once. Each edit runs Start, which seeds the slider, then the blocking DropDownControl,
 * then a Value read that merges in the slider alpha, then End.
 */
using System;
using System.Drawing.Design;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;

namespace Charting
{
    public partial class ColorPickerEditor : ColorEditor
    {
        #region UI class
        public partial class ColorUiHost
        {
            /// <summary>
            /// The reflected ColorUI instance; it is both the dropdown shown to the user and the
            /// parent of the alpha panel.
            /// </summary>
            private Control colorUi;
            /// <summary>
            /// These three handles are looked up once in the constructor and reused on every edit,
            /// so no reflection lookup is repeated per dropdown.
            /// </summary>
            private MethodInfo startMethod;
            private MethodInfo endMethod;
            private PropertyInfo valueProperty;
            private TrackBar alphaTrackBar;
            private System.Windows.Forms.Label alphaLabel;
            /// <summary>
            /// Guards OnColorUiSizeChanged, because setting colorUi.Size inside that handler raises
            /// SizeChanged again and would otherwise recurse.
            /// </summary>
            private bool isResizing;

            public ColorUiHost(ColorPickerEditor editor)
            {
                // NonPublic is needed because ColorUI is a private nested type of ColorEditor; its
                // constructor takes the owning editor, so this editor instance is passed in.
                Type colorUIType = typeof(ColorEditor).GetNestedType("ColorUI",
                  System.Reflection.BindingFlags.NonPublic |
                  System.Reflection.BindingFlags.CreateInstance);
                ConstructorInfo colorUIConstructorInfo = colorUIType.GetConstructor(new Type[] { typeof(ColorEditor) });
                colorUi = (Control)colorUIConstructorInfo.Invoke(new Object[] { editor });

                // The panel is appended after ColorUI's own children, so it sits at the end of the
                // Controls collection and the tab control keeps index 0.
                Panel panel = new Panel();
                panel.BackColor = SystemColors.Control;
                panel.Dock = DockStyle.Right;
                panel.Width = 28;
                this.colorUi.Controls.Add(panel);

                this.alphaTrackBar = new TrackBar();
                this.alphaTrackBar.Orientation = Orientation.Vertical;
                this.alphaTrackBar.Dock = DockStyle.Fill;
                this.alphaTrackBar.TickStyle = TickStyle.None;
                this.alphaTrackBar.Maximum = 255;
                this.alphaTrackBar.Minimum = 0;
                // The label is refreshed on every value change, including the one Start causes
                // when it seeds the slider.
                this.alphaTrackBar.ValueChanged += this.OnAlphaChanged;
                panel.Controls.Add(this.alphaTrackBar);

                this.alphaLabel = new System.Windows.Forms.Label();
                this.alphaLabel.Text = "0";
                this.alphaLabel.Dock = DockStyle.Bottom;
                this.alphaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                panel.Controls.Add(this.alphaLabel);

                // These are public instance lookups by name on the runtime ColorUI type, matching
                // its own Start, End and Value members.
                this.startMethod = this.colorUi.GetType().GetMethod("Start");
                this.endMethod = this.colorUi.GetType().GetMethod("End");
                this.valueProperty = this.colorUi.GetType().GetProperty("Value");

                // ColorUI resizes itself when shown, and this handler widens it again so the
                // palette and the added slider both fit.
                this.colorUi.SizeChanged += this.OnColorUiSizeChanged;
            }

            // The UI 
            public Control UiControl
            {
                get { return this.colorUi; }
            }

            // The value inside the UI 
            public object Value
            {
                get
                {
                    // An empty argument array is passed because Value is a non-indexed property.
                    object value = this.valueProperty.GetValue(this.colorUi, new object[] { });

                    // For example, picking Red (A=255) with the slider at 128 yields
                    // ARGB(128,255,0,0); non-colours and Color.Empty pass through unchanged.
                    if (value is Color && (Color)value != Color.Empty)
                    {
                        // The slider alpha replaces the picked colour's own alpha, so the opacity
                        // of a picked colour always comes from the slider.
                        value = Color.FromArgb(this.alphaTrackBar.Value, (Color)value);
                    }

                    return value;
                }
            }

            // Start the dropdown UI on a value; the slider takes the alpha of a colour
            public void Start(IWindowsFormsEditorService service, object value)
            {
                // A non-Color value such as null leaves the slider where the previous edit put it.
                if (value is Color)
                {
                    this.alphaTrackBar.Value = ((Color)value).A;
                }

                // The service is handed on so ColorUI can close the dropdown itself when a colour
                // is clicked.
                this.startMethod.Invoke(this.colorUi, new object[] { service, value });
            }

            // Stop the dropdown UI 
            public void End()
            {
                this.endMethod.Invoke(this.colorUi, new object[] { });
            }

            // When the size changes, resize and hide the UI appropriately 
            // to prevent size issues 
            private void OnColorUiSizeChanged(object sender, System.EventArgs e)
            {
                if (this.isResizing)
                {
                    return;
                }

                try
                {
                    this.isResizing = true;
                    // Relies on ColorUI's first child being its TabControl; a different first
                    // child makes this cast throw, and the finally block still clears the flag.
                    TabControl tabC = (TabControl)this.colorUi.Controls[0];
                    Size savedSize = tabC.TabPages[0].Controls[0].Size;
                    Rectangle tabRect = tabC.GetTabRect(0);
                    // Width is the slider plus the first page's content, and height is that
                    // content plus the tab strip. For example, a 28-pixel slider, 200×180 content
                    // and a 20-pixel tab row give 228×200.
                    this.colorUi.Size = new Size(
                      this.alphaTrackBar.Width + savedSize.Width,
                      savedSize.Height + tabRect.Height);
                }
                finally
                {
                    this.isResizing = false;
                }
            }

            private void OnAlphaChanged(object sender, System.EventArgs e)
            {
                this.alphaLabel.Text = this.alphaTrackBar.Value.ToString();
            }
        }
        #endregion

        public ColorPickerEditor()
        {
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // This has to be called with a provider or we can't create the smart colorUI.
            if (provider != null)
            {
                // First try to ask for forms edit service.
                IWindowsFormsEditorService edSvc =
                  (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                if (edSvc != null)
                {
                    // The host is reused across edits, so the reflected control and the slider
                    // panel are built once per editor instance.
                    if (this.uiHost == null)
                    {
                        this.uiHost = new ColorUiHost(this);
                    }

                    this.uiHost.Start(edSvc, value);
                    // Does its own resizing 
                    edSvc.DropDownControl(this.uiHost.UiControl);

                    // Color.Empty means nothing was picked, so the incoming value is kept; each
                    // Value read queries ColorUI again and reapplies the slider alpha.
                    if ((this.uiHost.Value != null) && (((Color)this.uiHost.Value) != Color.Empty))
                    {
                        value = this.uiHost.Value;
                    }

                    // End runs only after the result has been read, because it releases the
                    // service that Start handed to ColorUI.
                    this.uiHost.End();
                }
            }

            // Without a provider or a forms editor service, the value comes back unchanged.
            return value;
        }

        /// <summary>
        /// Overrides the base method, so callers that go through a UITypeEditor reference also
        /// reach this implementation.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            // Returning false stops the property grid from drawing a colour swatch beside the
            // value for this editor.
            return false;
        }

        #region Private members

        /// <summary>
        /// Stays null until the first EditValue call that obtains an editor service.
        /// </summary>
        private ColorUiHost uiHost;

        #endregion
    }
}
