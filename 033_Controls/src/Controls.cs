using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Threading;

namespace S4.GUI.WinForms.ExtendedControls
{
    /// <summary>
    /// Marshals work onto the UI thread through a TaskScheduler that is captured once and shared by
    /// every caller. All Run methods depend on CaptureUiContext having been called earlier on the
    /// UI thread.
    /// </summary>
    public static class UiDispatcher
    {
        static TaskScheduler m_TaskScheduler; // the UI thread task scheduler

        /// <summary>
        /// Executes an action within the UI thread as a task
        /// </summary>
        static public void RunOnUi(Action action)
        {
            // This needs CaptureUiContext to have run first. While m_TaskScheduler is still null,
            // Task.Start throws ArgumentNullException.
            Task task = new Task(action);
            // The action is only queued here. Any exception it throws stays inside the task and
            // never reaches the caller.
            task.Start(m_TaskScheduler);
        }

        /// <summary>
        /// Initializes the threading environment. Call this function in your form constructor AFTER InitializeComponent()
        /// </summary>
        /// <exception cref="Exception">Call this funcion in a context that has a SynchronizationContext</exception>
        static public void CaptureUiContext()
        {
            // A thread with no SynchronizationContext, such as a console or pool thread, cannot
            // provide a scheduler that posts to the UI.
            if (SynchronizationContext.Current == null)
                throw new Exception("Start UICall in a context where it can attach to a SynchronizationContext.");

            // The scheduler remembers the calling thread's context. Calling this again from
            // another thread redirects all later Run calls to that thread.
            m_TaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
        }

        /// <summary>
        /// Lets the UI thread handle pending requests.
        /// </summary>
        static public void ProcessEvents()
        {
            // DoEvents runs queued messages re-entrantly, so event handlers can fire inside the
            // caller's stack before this returns.
            Application.DoEvents();
        }

        /// <summary>
        /// Executes an action within the UI thread as a blocking task
        /// </summary>
        static public void RunOnUiAndWait(Action action)
        {
            Task task = new Task(action);
            task.Start(m_TaskScheduler);
            // Calling this from the UI thread itself deadlocks, because the task is queued to the
            // same thread that is now blocked in Wait. Exceptions thrown by the action surface
            // here wrapped in an AggregateException.
            task.Wait();
        }

        /// <summary>
        /// Executes an action within the UI thread as a blocking task with a specified timeout
        /// </summary>
        static public void RunOnUiWaitTimed(Action action, int timeOut)
        {
            Task task = new Task(action);
            task.Start(m_TaskScheduler);
            // When the timeout expires, the action stays queued and may still run on the UI thread
            // later. This method returns without any signal that the wait expired.
            task.Wait(timeOut);
        }

        /// <summary>
        /// Executes a function with a return value within the UI thread as a blocking task
        /// </summary>
        static public T RunOnUiForResult<T>(Func<T> function)
        {
            Task<T> task = new Task<T>(function);
            task.Start(m_TaskScheduler);
            // As with RunOnUiAndWait, calling this from the UI thread deadlocks, and exceptions
            // reach the caller wrapped in an AggregateException.
            task.Wait();
            return task.Result;
        }
        
        /// <summary>
        /// Executes a function with a return value within the UI thread as a blockingtask with a specified timeout
        /// </summary>
        static public T RunOnUiForResultWaitTimed<T>(Func<T> function, int timeOut)
        {
            Task<T> task = new Task<T>(function);
            task.Start(m_TaskScheduler);
            // When the timeout expires, the function stays queued and may still run on the UI
            // thread later; the caller gets a TimeoutException instead of a result.
            if (!task.Wait(timeOut))
                throw new TimeoutException();
            return task.Result;
        }
    }
}

namespace S4.GUI.WinForms.ExtendedControls
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using s4dti;
    
    /// <summary>
    /// Button for show/hide forms. Connects to states of IToggleState
    /// on 1 toggle image Off=0, HoverOff=1, On=2
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public class ImageButton : Button
    {
        #region Declarations
        private ThemeManager m_himageManager;
        private IImagePaint m_toggleManager;
        #endregion

        #region Properties
        /// <summary>
        /// Identifier of the toggle button, used for accessing the correct resources from the image manager
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public new string ImageKey
        {
            set
            {
                m_Identifier = value;
                UpdateButtonImage();
                Invalidate();
            }

            get
            {
                return m_Identifier;
            }            
        }

        /// <summary>
        /// A reference to the ImageResourceManager instance.
        /// </summary>
        public ThemeManager ImageManager
        {
            set
            {
                // Detach from the old library before replacing it; otherwise the button would keep
                // reacting to the old library's Changed events and stay reachable from it.
                if (m_himageManager != null)
                    m_himageManager.ThemeChanged -= OnImageManagerChanged;

                m_himageManager = value;
                // The new value is not checked for null. Assigning null stores it and then throws
                // NullReferenceException on this line.
                m_himageManager.ThemeChanged += OnImageManagerChanged;

                UpdateButtonImage();
            }
        }
        #endregion

        #region Member-Functions
        /// <summary>
        /// Updates this ToggleButton's image whenever the identifier has changed or the ImageResourceManager got a new instance.
        /// </summary>
        private void UpdateButtonImage()
        {
            // Nothing is acquired until both the library and a non-empty key are present. This
            // lets ImageKey and ImageManager be set in either order.
            if (m_himageManager != null && m_Identifier != "")
            {
                m_toggleManager = m_himageManager.GetImage(m_Identifier);
                Image = m_toggleManager.Image;
            }
        }
        #endregion

        #region Event-Handling

        /// <summary>
        /// Gets called when the ImageResourceManager has changed.
        /// Updates the button image.
        /// </summary>
        private void OnImageManagerChanged()
        {
            // Before the first successful Acquire there is no entry to read an image from, so
            // library changes are ignored until then.
            if (m_toggleManager != null)
            {
                Image = m_toggleManager.Image;
                Invalidate();
            }

        }
        #endregion

        /// <summary>
        /// The key starts as an empty string rather than null, so the empty-string check in
        /// UpdateButtonImage skips acquisition until a key is assigned.
        /// </summary>
        private string m_Identifier = "";

        #region Ctor&Dtor
        /// <summary>
        /// Default constructur
        /// </summary>
        public ImageButton()
        {
        }
        #endregion
    }
}

namespace S4.GUI.WinForms.ExtendedControls
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Linq;
    using System.Drawing.Drawing2D;

    internal static class ColorContrast
    {
        internal static Color GetContrastingColor(Color color)
        {
            // Calculate the perceptive luminance (aka luma) - human eye favors green color... 
            double luma = ((0.2126 * color.R) + (0.7152 * color.G) + (0.0722 * color.B)) / 255;

            // Return black for bright colors, white for dark colors
            return luma < 0.5 ? Color.White : Color.Black;
        }
    }
}

namespace S4.GUI.WinForms.ExtendedControls
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.ComponentModel;

    /// <summary>
    /// Simple Label showing a Etched horizontal line to the right of the label's text.
    /// </summary>
    public class EtchedLabel : Label
    {
        #region Declarations
        /// <summary>
        /// This backs AutoHeight, not Label.AutoSize. It only adjusts the height, and it defaults
        /// to false.
        /// </summary>
        bool mAutoSize;
        Border3DStyle mBorderStyle = Border3DStyle.Etched;
        Int32 mLinePad;

        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Construction and Destruction
        /// <summary>
        /// Default constructor
        /// </summary>
        public EtchedLabel()
        {
            // This call activates double buffered painting.
            SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, true);
            // AllPaintingInWmPaint skips the separate background-erase step. OnPaint never calls
            // base.OnPaint, so it alone draws everything, and BackColor is not painted here.
            SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);

            // This call causes the control to redraw on resize.
            SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components field is never assigned, so it stays null and this branch is skipped.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the 3D border style for the line
        /// </summary>
        [Category("Appearance")]
        public Border3DStyle BorderStyle
        {
            get { return mBorderStyle; }
            set
            {
                if (value == mBorderStyle) return;
                mBorderStyle = value;
                Invalidate();
            }
        } //* BorderStyle

        /// <summary>
        /// Gets or sets a value indicating whether the height adapts to the text.
        /// </summary>
        /// <value><c>true</c> if the height adapts; otherwise, <c>false</c>.</value>
        [Category("Appearance")]
        public bool AutoHeight
        {
            get { return mAutoSize; }
            set
            {
                if (value == mAutoSize) return;
                mAutoSize = value;
                // Turning AutoHeight on resizes immediately. Turning it off leaves the current
                // height unchanged.
                if (value == true) doAutoSize();
            }
        } //* AutoHeight

        /// <summary>
        /// Gets or sets the space between the text and the line.
        /// </summary>
        /// <value>The line pad.</value>
        public Int32 LinePad
        {
            get { return mLinePad; }
            set
            {
                if (value == mLinePad) return;
                mLinePad = value;
                Invalidate();
            }
        } //* LinePad
        #endregion

        #region Event-Handling
        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Label.Paint"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;

            // Determine the width/height of the string.
            SizeF stringSize;


            #region Draw the string

            using (Brush brush = new SolidBrush(ForeColor))
            {

                // The text is measured with the control width as its wrap limit. A long text
                // therefore wraps, and both its width and height grow with the number of lines.
                stringSize = graphics.MeasureString(this.Text, Font, Width);

                // Draw the string onto the DrawingSurface
                graphics.DrawString(this.Text, this.Font, brush, (Padding.Left), Padding.Top);
            }
            #endregion


            // The line starts LinePad pixels after the measured text. For example, with
            // Padding.Left 3, a text width of 40.6 and LinePad 4, the line starts at 3 + (int)44.6
            // = 47.
            Int32 start = Padding.Left + (Int32)(stringSize.Width + mLinePad);

            // There's not space for the line
            if (start >= this.Width) return;

            //Half the height of the text
            Int32 lineDays = (Int32)(stringSize.Height / 2);

            //Now calculate the vertical offset of the line
            Int32 offSetD = (Padding.Top) + lineDays;

            // Only the top edge of the 5-pixel-high 3D border is drawn, which produces a single
            // etched line that spans from start to the right edge.
            ControlPaint.DrawBorder3D(
                graphics,           // Graphics
                start,              // x Position
                offSetD,            // y Position
                Width - start,      // Width
                5,                  // Height
                mBorderStyle,       // DSStyle
                Border3DSide.Top);  // DSSides
        } //*-----------------------------------------

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Controls.Control.TextChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            doAutoSize();
        } //* OnTextChanged

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.FontChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            doAutoSize();
        } //* OnFontChanged

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Resize"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            doAutoSize();
        } //* OnResize

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.PaddingChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);
            doAutoSize();
        }//* onPaddingChanged
        #endregion

        #region Member-Functions
        /// <summary>
        /// Checks autosize and adjusts height accordingly
        /// </summary>
        private void doAutoSize()
        {
            if (mAutoSize)
            {
                // Setting Height raises OnResize, which calls doAutoSize again. That second call
                // recomputes the same preferred height, so it makes no further change.
                Height = this.GetPreferredSize(Size.Empty).Height;
            }
        } //* doAutoSize
        #endregion
    }
}

namespace S4.GUI.WinForms.ExtendedControls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// The size is fixed at 62x17 by equal minimum and maximum sizes. A click toggles Active, and
    /// Active together with IsRight decides which colour the background and label use.
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public sealed class EllipseIndicator : Control
    {
        #region members declarations
        Int32 m_increasingEllispaceFactor = 15;
        Boolean m_isRight;
        Color m_ColourLeft;
        Color m_ColourRight;
        Boolean m_Clicked = false;
        Int32 m_HexRadius;
        #endregion

        #region member event declarations

        private EventHandler m_ClickedChanged;
        #endregion

        /// <summary>
        /// gets or sets whether the colours are painted the other way round
        /// </summary>
        public Boolean IsRight
        {
            get { return m_isRight; }
            // Setting IsRight does not repaint, so the change shows only at the next paint.
            set { m_isRight = value; }
        }

        /// <summary>
        /// gets or sets the active state. It is toggled by clicking the control.
        /// </summary>
        public Boolean Active
        {
            get { return m_Clicked; }
            set
            {
                // Only a real change repaints and raises ActiveChanged. Setting the same value
                // again does nothing.
                if(value != m_Clicked)
                {
                   
                    m_Clicked = value;
                    // Refresh repaints synchronously, so the new state is already drawn before
                    // ActiveChanged handlers run.
                    Refresh();
                    if (m_ClickedChanged != null)
                        m_ClickedChanged(this, new EventArgs());
                  
                }
            }
        }

        /// <summary>
        /// gets or sets the ellipse factor. This should be in order of 0 to 20. The greater the value the more the effect would be 
        /// </summary>
        /// <value>int between 0 and 20.</value>
        [Browsable(true)]
        [Description("Ellipse increase factor ")]
        [Category("Ellipse")]
        public Int32 EllipseGrowth
        {
            get { return m_increasingEllispaceFactor; }
            // This value is stored but never read while painting. The hexagon size comes from
            // HexRadius.
            set { m_increasingEllispaceFactor = value; }
        }

        /// <summary>
        /// Colour that appear on left side with transparency
        /// </summary>
        /// 
        public Color ColourLeft
        {
            get { return m_ColourLeft; }
        }

        /// <summary>
        /// // Colour that appear on right side with transparency
        /// </summary>
        /// 

        public Color ColourRight
        {
            get { return m_ColourRight; }
        }
       /// <summary>
       /// gets or sets the side width of the painted hexagon
       /// </summary>
        public Int32 HexRadius
        {
            get { return m_HexRadius; }
            // HexRadius defaults to 0. With 0, every point of the polygon collapses to the origin
            // and no background is visible until a value is set.
            set { m_HexRadius = value; }
        }

        /// <summary>
        /// An event, ActiveChanged, that clients can use to be notified whenever 
        /// the property Active of the control is changed.
        /// </summary>
        public event EventHandler ActiveChanged
        {
            // The compare-and-swap loop lets handlers be added from any thread without a lock. It
            // retries whenever another thread replaced the delegate between the read and the swap.
            add
            {
                EventHandler handler = m_ClickedChanged;
                EventHandler prevHandler;

                do
                {
                    prevHandler = handler;
                    EventHandler newHandler = (EventHandler)System.Delegate.Combine(prevHandler, value);
                    // CompareExchange stores newHandler only if the field still holds prevHandler,
                    // and it returns the value it found. A mismatch means a concurrent change, so
                    // the loop combines again with the latest value.
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref m_ClickedChanged, newHandler, prevHandler);
                }
                while (handler != prevHandler);

            }
            remove
            {
                EventHandler handler = m_ClickedChanged;
                EventHandler prevHandler;

                do
                {
                    prevHandler = handler;
                    EventHandler newHandler = (EventHandler)System.Delegate.Remove(prevHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref m_ClickedChanged, newHandler, prevHandler);
                }
                while (handler != prevHandler);

            }
        }


        /// <summary>
        /// Sets new colours
        /// </summary>
        /// <param name="colourLeft">Colours that appear on left side with transparency</param>
        /// <param name="colourRight">Colours that appear on right side with transparency</param>

        public void SetColors(Color colourLeft, Color colourRight)
        {
            this.m_ColourLeft = colourLeft;
            this.m_ColourRight = colourRight;
            Refresh();
        }
        
        /// <summary>
        /// Constructor for the indicator with default colours and label
        /// </summary>
        public EllipseIndicator() : this(Color.Red, Color.DarkRed, "HP")
        {
        }
        
        /// <summary>
        /// Overloaded Constructor for the indicator to Initialzie the control with a Different set of Colours
        /// </summary>
        /// <param name="colourLeft">Colour that appear on left</param>
        /// <param name="colourRight">Colour that appear on right</param>
        /// <param name="buttonLabel">Label for the Button</param>
        public EllipseIndicator(Color colourLeft, Color colourRight, String buttonLabel)
        {
            //Initializing default colors and dimensions
            this.m_increasingEllispaceFactor = 15;
            this.Width = 62;
            this.Height = 17;
            // Equal minimum and maximum sizes pin the control at 62x17, so layout and the designer
            // cannot resize it.
            this.MaximumSize = new Size(this.Width, this.Height);
            this.MinimumSize = new Size(this.Width, this.Height);

            this.IsRight = false;
            m_Clicked = false;
            m_ColourLeft = colourLeft;
            m_ColourRight = colourRight;
            this.Text = buttonLabel;
            this.Refresh();
        }
        
        /// <summary>
        /// Mouse Event Overloaded. Clicking the Mouse would toggle the colours
        /// </summary>
        /// <param name="e">Mouse Event Argument</param>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Clicking goes through the Active setter, so a click also repaints the control and
            // raises ActiveChanged.
            this.Active = !this.Active;
        }
        
        /// <summary>
        /// Paint Event Overloaded
        /// </summary>
        /// <param name="e">Paint Event Argument</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Instantiate Paint class to address the Paint specific requirements 
            EllipseRenderer _thisPaint = new EllipseRenderer(this.Size) { BackColour = this.BackColor };
            // the active state selects the colour; IsRight swaps the selection
            Boolean m_paintLeft = this.IsRight ? !this.Active : this.Active;

            // Paint the hexagon in the background of the label
            _thisPaint.DrawHexagon(e.Graphics, ColourLeft, ColourRight, HexRadius, m_paintLeft);
            // paint the label
            Color paint = (m_paintLeft ? ColourLeft : ColourRight);
            _thisPaint.DrawLabel(e.Graphics, paint, this.Text);
        }
    }

    /// <summary>
    /// Internal class to paint the indicator. This class is kept separately so that the paint can 
    /// be used independent of the mouse event handler.
    /// </summary>
    internal class EllipseRenderer
    {
        ///<summary>
        /// Background colour of the label
        ///</summary>
        private Color _BackColour;

        private Font _Font;

        private Size _Size;

        /// <summary>
        /// Getter and Setter for the BackColour of the label
        /// </summary>
        internal Color BackColour
        {
            get { return _BackColour; }
            set { _BackColour = value; }
        }
        /// <summary>
        /// Getter and Setter for the Font
        /// </summary>
        private Font Font
        {
            get { return _Font; }
            set { _Font = value; }
        }
        /// <summary>
        /// Getter and Setter for the Size of the Label
        /// </summary>
        private Size Size
        {
            get { return _Size; }
            set { _Size = value; }
        }

        internal EllipseRenderer(Size size)
        {
            Font = new Font("Microsoft Sans Serif", 11, FontStyle.Bold, GraphicsUnit.Pixel);
            Size = size;
        }
        internal EllipseRenderer()
            : this(new Size(62, 15))
        {
        }
        
        /// <summary>
        /// Method to return the gradient Brush given the Configuration
        /// </summary>
        /// <param name="CenterColour">Colour at the center</param>
        /// <param name="SurroundColour">Second colour of the surrounding area</param>
        /// <param name="EdgeColour">First colour of the surrounding area</param>
        /// <param name="AnchorPoint">anchor point</param>
        /// <param name="size">Size of the Label</param>
        /// <returns></returns>
        static private Brush LinearGradientBrush(Color CenterColour, Color SurroundColour, Color EdgeColour, Point AnchorPoint, Size size)
        {
            // The gradient centre sits at 60% of the width and 35% of the height. For 62x17 that
            // is (37.2, 5.95).
            float xCenter = Convert.ToSingle((size.Width * 0.6));
            float yCenter = Convert.ToSingle((size.Height * 0.35));

            using (GraphicsPath path = new GraphicsPath())
            {
                // The ellipse starts at the anchor point (0,-2 when called from DrawHexagon) but
                // uses the full control size. As a result it extends past the bottom edge.
                path.AddEllipse(AnchorPoint.X, AnchorPoint.Y, size.Width, size.Height);

                PathGradientBrush _LinearGradientBrush = new PathGradientBrush(path)
                {
                    CenterColor = CenterColour,
                    CenterPoint = new PointF(xCenter, yCenter)
                };

                // PathGradientBrush assigns SurroundColors along the path's points. With two
                // entries, the first covers the start of the ellipse and the last one fills the
                // remaining points.
                Color[] _SurroundColor = { EdgeColour, SurroundColour };
                _LinearGradientBrush.SurroundColors = _SurroundColor;


                // The brush is returned outside the using block while the path is disposed. The
                // caller owns the brush and must dispose it.
                return _LinearGradientBrush;
            }
        }
        
        /// <summary>
        /// Method to return a backgroud Polygon given the Configuration
        /// </summary>
        /// <param name="widthOfParallogramSide">Width of each parallogram side</param>
        /// <returns>PointF[]</returns>
        static private PointF[] BackGroundPolygon(Int32 widthOfParallogramSide)
        {
            //width of each parallogram side
            float xWidth = Convert.ToSingle((widthOfParallogramSide) * 1.60);
            //height of each parallogram side
            float yHeight = Convert.ToSingle((Convert.ToSingle(Math.Sin((60.0 / 180.0) * Math.PI) * widthOfParallogramSide)));

            // This flat top and bottom edge is four sides long. For a side of 10, the hexagon
            // spans 4×10 + 2×16 = 72 pixels wide and about 17.3 pixels high.
            float xWidthAfterPartition = (widthOfParallogramSide) * 4;

            PointF[] ArrayPointf = new PointF[6];

            // The points run clockwise from the left tip, across the top edge and the right tip,
            // then back along the bottom edge. The polygon's top left corner is at the origin.
            ArrayPointf[0] = new PointF(0, yHeight);
            ArrayPointf[1] = new PointF(xWidth, 0);
            ArrayPointf[2] = new PointF(xWidth + xWidthAfterPartition, 0);
            ArrayPointf[3] = new PointF(xWidthAfterPartition + 2 * xWidth, yHeight);
            ArrayPointf[4] = new PointF(xWidth + xWidthAfterPartition, 2 * yHeight);
            ArrayPointf[5] = new PointF(xWidth, 2 * yHeight);
            return ArrayPointf;
        }
        
        /// <summary>
        /// Method to paint the background of the label
        /// </summary>
        /// <param name="graphic">Graphic object used for drwaing</param>
        /// <param name="colourLeft">Colour to appear at left side</param>
        /// <param name="colourRight">Colour to appear at right side</param>
        /// <param name="increaseEllipsefactor">Side width of the polygon</param>
        /// <param name="paintLeft">Flag specifying which colour to paint</param>
        internal void DrawHexagon(Graphics graphic, Color colourLeft, Color colourRight, Int32 increaseEllipsefactor, Boolean paintLeft)
        {
            // Anchor point is the top left corner of the Label since the rounded parallelogram shaped object can spread beyond 
            // the actual x and y coordinate of the label
            Point _AnchorPoint = new Point(0, -2);
            //Brushes of the background object
            Brush _LeftToRight = paintLeft ? LinearGradientBrush(colourLeft, _BackColour, colourRight, _AnchorPoint, Size) : LinearGradientBrush(colourLeft, colourRight, colourRight, _AnchorPoint, Size);


            //Smoothing mode of Graphics
            graphic.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            //Background Polygon
            PointF[] _Polygon = BackGroundPolygon(increaseEllipsefactor);
            //Fill the Polygon
            graphic.FillPolygon(_LeftToRight, _Polygon, System.Drawing.Drawing2D.FillMode.Winding);

            _LeftToRight.Dispose();
        }

        /// <summary>
        /// Paint the Button label
        /// </summary>
        /// <param name="graphic">Graphic object used for drwaing</param>
        /// <param name="backColour">Background colour the text colour is contrasted against</param>
        /// <param name="text">Label of the button / text</param>
        internal void DrawLabel(Graphics graphic, Color backColour, String text)
        {

            double stringPosition = 0.4;
            //Foreground colour 
            SolidBrush _ForeGround = new SolidBrush(ColorContrast.GetContrastingColor(backColour));
            // Only labels of 1 to 3 characters are drawn; empty and longer labels draw nothing.
            // For example, "HP" on a 62-pixel width starts at x = 62 × 0.33 = 20.46.
            switch (text.Length)
            {
                case 0:
                    return;
                case 1:
                    stringPosition = 0.4;
                    break;
                case 2:
                    stringPosition = 0.33;
                    break;
                case 3:
                    stringPosition = 0.3;
                    break;
                default:
                    return;
            }
            // Horizontal position of the text
            double xPos = ((Size.Width) * stringPosition);
            // Vertical position of the text
            double yPos = (Size.Height) * 0.05;
            //create point object for alignment
            PointF alignmentPoint = new PointF(Convert.ToSingle(xPos), Convert.ToSingle(yPos));
            // Draw string with the given alignment point
            graphic.DrawString(text, Font, _ForeGround, alignmentPoint);

            _ForeGround.Dispose();
        }
    }
}

namespace S4.GUI.WinForms.ExtendedControls
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using s4dti;
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    /// Represents an embedded web browser.
    /// </summary>
    public class HtmlPanel : UserControl
    {
        #region Declarations
        private WebBrowser mWebKitBrowser;
        #endregion

        #region Construction and Destruction
        /// <summary>
        /// Default constructor
        /// </summary>
        public HtmlPanel()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Loads the given HTML string into the browser.
        /// </summary>
        public void LoadHtml(string html)
        {
            mWebKitBrowser.DocumentText = html;
        }
        #endregion

        #region Non-Public Functions

        private void InitializeComponent()
        {
            this.mWebKitBrowser = new WebBrowser();
            this.SuspendLayout();
            // 
            // _webKitBrowser
            // 
            this.mWebKitBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mWebKitBrowser.IsWebBrowserContextMenuEnabled = false;
            this.mWebKitBrowser.Location = new System.Drawing.Point(0, 0);
            this.mWebKitBrowser.Name = "_webKitBrowser";
            this.mWebKitBrowser.Size = new System.Drawing.Size(150, 150);
            this.mWebKitBrowser.TabIndex = 0;
            this.mWebKitBrowser.Url = null;
            //
            // HtmlPanel
            //
            this.Controls.Add(mWebKitBrowser);
            this.Name = "HtmlPanel";
            this.ResumeLayout(false);
        }
        #endregion
    }

}

namespace S4.GUI.WinForms.ExtendedControls
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;

    /// <summary>
    /// Text box that notifies when its text is set and when the user commits a changed text
    /// with Enter or by leaving the control.
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public class CommittingTextBox : TextBox
    {
        #region Declarations
        private string mLastText = "";
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the text. Setting a new text raises ValueChanged.
        /// </summary>
        [Browsable(true)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Comparing with mLastText instead of base.Text means that, after the user types,
                // setting the previously committed text is treated as unchanged. In that case the
                // typed text stays and no event is raised.
                if (mLastText == value)
                    return;

                // mLastText is updated before the event fires, so a handler sees this text as
                // already committed and Leave or Enter will not commit it again.
                mLastText = value;
                base.Text = value;

                EventHandler handler = ValueChanged;
                if (handler != null)
                    handler(this, new EventArgs());
            }
        } //* Text
        #endregion

        #region Event-Handling
        /// <summary>
        /// Raised when the text is set by code.
        /// </summary>
        [Browsable(true)]
        public event EventHandler ValueChanged;

        /// <summary>
        /// Raised when the user commits a changed text.
        /// </summary>
        [Browsable(true)]
        public event EventHandler ValueCommitted;
        #endregion

        #region Construction and Destruction
        /// <summary>
        /// Default constructor
        /// </summary>
        public CommittingTextBox()
        {
        }
        #endregion

        #region Overrides
        protected override void OnLeave(EventArgs e)
        {
            // A commit is raised only when the text differs from the last one set or committed.
            // Simply entering and leaving the box without edits raises nothing.
            if (mLastText != Text)
            {
                mLastText = Text;
                raiseValueCommitted();
            }

            base.OnLeave(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Keys.Enter and Keys.Return have the same value, so either test alone matches the
            // key.
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
            {
                if (mLastText != Text)
                {
                    mLastText = Text;
                    raiseValueCommitted();
                }
            }

            base.OnKeyDown(e);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Raises the ValueCommitted event.
        /// </summary>
        private void raiseValueCommitted()
        {
            EventHandler handler = ValueCommitted;
            if (handler != null)
                handler(this, new EventArgs());
        }
        #endregion
    }
}

namespace S4.GUI.WinForms.ExtendedControls
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using s4dti;
    using s4dr;
    /// <summary>
    /// Button for show/hide forms. Connects to states of IToggleState
    /// on 1 toggle image Off=0, HoverOff=1, On=2
    /// </summary>
    public class ImageToolButton : ToolStripButton
    {
        #region Declarations
        private ThemeManager mImageManager;
        private IImagePaint mToggleManager;
        /// <summary>
        /// Only in two-state mode does a change of Checked swap the image. The handler is
        /// subscribed and unsubscribed as the mode toggles, and the early return prevents
        /// subscribing twice.
        /// </summary>
        private bool mIsTwoStateMode = false;

        private string mIdentifier = "";                
        #endregion

        #region Public Properties
        /// <summary>
        /// Identifier of the toggle button, used for accessing the correct resources from the image manager
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public new string ImageKey
        {
            set
            {
                mIdentifier = value;
                UpdateToggleManager();
            }

            get
            {
                return mIdentifier;
            }            
        }


        /// <summary>
        /// Flag that indicates a 2 state mode to support image sequences  with 2 images 
        /// instead of 3. Override with true to display "OFF" and "ON" only. Hover ImageResourceManager
        /// does not show the seconds
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public bool IsTwoStateMode
        {
            set
            {
                if (value == mIsTwoStateMode)
                    return;

                mIsTwoStateMode = value;
                if(mIsTwoStateMode)
                    CheckedChanged += OnCheckedChanged;
                else
                    CheckedChanged -= OnCheckedChanged;
                UpdateButtonImage();
            }

            get
            {
                return mIsTwoStateMode;
            }
        }


        /// <summary>
        /// A reference to the ImageResourceManager instance.
        /// </summary>
        public ThemeManager ImageManager
        {
            set
            {
                if (mImageManager != null)
                    mImageManager.ThemeChanged -= OnImageManagerChanged;

                mImageManager = value;
                // A null library throws NullReferenceException here, after the old subscription
                // has already been removed.
                mImageManager.ThemeChanged += OnImageManagerChanged;

                UpdateToggleManager();
            }
        } //* ImageManager
        #endregion

        #region Construction and Destruction
        /// <summary>
        /// Default constructur
        /// </summary>
        [System.ComponentModel.ToolboxItem(true)]
        public ImageToolButton()
        {
            DisplayStyle = ToolStripItemDisplayStyle.Image;
        } //* CTOR
        #endregion

        #region Event-Handling
        private void OnCheckedChanged(object sender, EventArgs e)
        {
            UpdateButtonImage();
        }

        /// <summary>
        /// Gets called when the ImageResourceManager has changed.
        /// Updates the button image.
        /// </summary>
        private void OnImageManagerChanged()
        {
            if (mToggleManager != null)
            {
                // A library change always shows the entry's plain image, even in two-state mode.
                Image = mToggleManager.Image;
                Invalidate();
            }

        } //* OnImageManagerChanged
        #endregion

        #region Member-Functions

        /// <summary>
        /// Acquires the image resources whenever the identifier has changed or the ImageResourceManager got a new instance.
        /// </summary>
        private void UpdateToggleManager()
        {
            // Nothing is acquired until both a library and a non-empty key are set. This lets the
            // two properties be assigned in either order.
            if (mImageManager == null || mIdentifier == "")
                return;

            mToggleManager = mImageManager.GetImage(mIdentifier);
            UpdateButtonImage();
            Invalidate();
        }

        private void UpdateButtonImage()
        {
            if(mToggleManager == null)
                return;

            // Two-state mode picks the Selected image when Checked and the plain (None) one
            // otherwise. Otherwise the entry's current image is used unchanged.
            if (mIsTwoStateMode)
                Image = mToggleManager.Decorator[Checked ? HighlightState.Selected : HighlightState.None];
            else
                Image = mToggleManager.Image;
        }
        #endregion
    }
}

namespace S4.GUI.WinForms.ExtendedControls
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.ComponentModel;
    using Measurement;
    /// <summary>
    /// Label showing a value together with its unit.
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public class UnitLabel : Label
    {
        #region Declarations

        private IUnitManager mUnitSystem;
        private BoundParameter mUnit;

        #endregion

        #region Consturction and Destruction

        /// <summary>
        /// Default constructor
        /// </summary>
        public UnitLabel()
        {
            mUnitSystem = new NullUnitManager();
            // The label starts with the "Length" unit and value 0. The text is only set when the
            // unit raises OutputChanged or when DecimalPlaces or FormatString change.
            SetUnit("Length", 0);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the unit system.
        /// </summary>
        /// <value>The unit system.</value>
        [Browsable (false)]
        public IUnitManager UnitSystem
        {
            get { return mUnitSystem; }
            set 
            {
                // A null unit system is ignored, so the label keeps the previous one.
                if (value == null)
                    return;

                mUnitSystem = value;

                // The unit is rebuilt against the new system, with the current name and value
                // carried over.
                SetUnit(mUnit.UnitName, mUnit.Value);
            }
        } //* UnitSystem

        /// <summary>
        /// Gets or sets the precision.
        /// </summary>
        /// <value>The precision.</value>
        [Browsable(true)]
        [System.ComponentModel.Category("Unit")]
        [Description("Number of digits for decimal precission")]
        public int DecimalPlaces
        {
            get { return mPrecision; }
            set 
            {
                // mPrecision is stored but never used in formatting; the default "{0:F2}" already
                // fixes two decimals. The text is refreshed anyway.
                mPrecision = value;
                OnUnitValueChanged(mUnit.Value);
            }
        } //* DecimalPlaces
        int mPrecision = 2;

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        [Browsable (false)]
        public override string Text
        {
            get
            {

                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        } //* Text


        /// <summary>
        /// Gets or sets the format string for unit presentation.
        /// </summary>
        /// <value>The format string.</value>
        [Description("The formatting string. Use '{0}' as placeholder for the value and '{1}' for the unit symbol.")]
        [System.ComponentModel.Category("Unit")]
        [Browsable(true)]
        public string FormatString
        {
            get { return mFormatString; }
            set 
            {
                if (mFormatString == value) return;
                mFormatString = value;
                OnUnitValueChanged(mUnit.Value);
            }
        }
        /// <summary>
        /// {0} receives the numeric value and {1} receives the unit symbol. For example, 12.345
        /// with the symbol "mm" shows "12.35 mm".
        /// </summary>
        string mFormatString = "{0:F2} {1}";

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public double Value
        {
            
            get {
               
                return mUnit.Value;
                
            }
            set
            {
                mUnit.Value = value;
            }
        } //* Value

        /// <summary>
        /// Gets or sets the name of the unit.
        /// </summary>
        /// <value>The name of the unit.</value>
        public string UnitSymbol
        {
            get { return mUnit.UnitName; }
            set 
            {
                double val = 0;
                // This null check only matters during construction order; after the constructor,
                // mUnit is always set.
                if(mUnit != null)
                    val = mUnit.Value;


                SetUnit(value, val);
            } //* UnitSymbol
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Sets the unit variable
        /// </summary>
        /// <param name="unitName">Name of the unit.</param>
        /// <param name="value">New value</param>
        private void SetUnit(string unitName, double value)
        {
            if (mUnit != null)
            {
                // The handler is detached before disposing, so the old parameter cannot update the
                // label after it has been replaced.
                mUnit.OutputChanged -= OnUnitValueChanged;
                mUnit.Dispose();
            }

            mUnit = new BoundParameter(mUnitSystem, unitName, value);
            mUnit.OutputChanged += OnUnitValueChanged;
        } //* setUnit

        /// <summary>
        /// Handles the OutputChanged event of the mUnit parameter.
        /// </summary>
        /// <param name="Value">The value.</param>
        private void OnUnitValueChanged(double Value)
        {
            //Test for NaN
            if (double.IsNaN(Value) == true) return;

            Text = string.Format(mFormatString, Value, mUnit.Symbol);
        } //* mUnitValue_ValueChanged

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Controls.Control.Disposed"/> event.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected override void Dispose(bool disposing)
        {
            // This runs on every Dispose call, including the finalizer path where disposing is
            // false.
            mUnit.OutputChanged -= OnUnitValueChanged;
            mUnit.Dispose();

            base.Dispose(disposing);
        }
        #endregion
    }
}

namespace S4.GUI.WinForms.ExtendedControls
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.ComponentModel;
    using s4dti;
    using Measurement;
    using S4.Core;

    /// <summary>
    /// unit type text box with configurable unit system.
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public class UnitTextBox : TextBox
    {
        #region Declarations
        private string mLastText;
        private IUnitManager mUnitSystem;
        private BoundParameter mUnit;
        private Action mValueEditChanged;
        #endregion

        #region Construction and Destruction
        public UnitTextBox()
        {
            mUnitSystem = new NullUnitManager();
            // Unlike UnitUpDown, the constructor does not call UpdateText. The box starts empty
            // until the value or the unit system changes, or until a commit.
            SetUnit("Length");
        }
        #endregion

        #region Properties
        
        [Browsable(false)]
        public override string Text
        {
            get
            {
                return base.Text;
            }

            set
            {

                base.Text = value;
            }
        }

        /// <summary>
        /// Value
        /// </summary>
        public double Value
        {
            get { return mUnit.Value; }
            set { mUnit.Value = value; }
        } //* UnitValue


        /// <summary>
        /// Gets or sets the name of the unit.
        /// </summary>
        /// <value>The name of the unit.</value>
        public string UnitSymbol
        { 
            get { return mUnit.UnitName; }
            set { SetUnit(value); }
        } //* UnitSymbol

        /// <summary>
        /// Gets or sets the unit system.
        /// </summary>
        /// <value>The unit system.</value>
        [Browsable (false)]
        public IUnitManager UnitSystem
        {
            get { return mUnitSystem; }
            set
            {
                mUnitSystem = value;
                // A null unit system is not rejected here; the rebuilt parameter receives it as it
                // is.
                SetUnit(mUnit.UnitName);
                UpdateText();
            }
        } //* UnitSystem
        #endregion

        #region Event Handling
        /// <summary>
        /// An event, UserChanged, that clients can use to be notified whenever 
        /// the user changes the value.
        /// </summary>
        [Browsable(true)]
        [System.ComponentModel.Category("Unit")]
        [Description("Raised when user changes value")]
        public event Action UserChanged
        {
            add
            {
                Action handler = mValueEditChanged;
                Action prevHandler;

                do
                {
                    prevHandler = handler;
                    Action newHandler = (Action)System.Delegate.Combine(prevHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<Action>(ref mValueEditChanged, newHandler, prevHandler);
                }
                while (handler != prevHandler);

            }
            remove
            {
                Action handler = mValueEditChanged;
                Action prevHandler;

                do
                {
                    prevHandler = handler;
                    Action newHandler = (Action)System.Delegate.Remove(prevHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<Action>(ref mValueEditChanged, newHandler, prevHandler);
                }
                while (handler != prevHandler);

            }
        }
        #endregion

        #region Ovverrides
        protected override void Dispose(bool disposing)
        {
            // This dereferences mUnit before the null check on the next line.
            mUnit.OutputChanged -= OnUnitValueChanged;
            if (mUnit != null)
                mUnit.Dispose();

            base.Dispose(disposing);            
        } //* ondispose

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
                CommitUserInput();

            base.OnKeyDown(e);
        }

        protected override void OnLeave(EventArgs e)
        {

            CommitUserInput();
            base.OnLeave(e);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Sets the User input to unit values
        /// </summary>
        private void CommitUserInput()
        {

            try
            {

                // The typed text is parsed in the display unit of the box's measure. On any
                // exception the text reverts to the formatted current value, and UserChanged is not
                // raised.
                mUnit.Value = mUnitSystem.ParseValue(Text, UnitSymbol);
                UpdateText();
                // UserChanged is raised on every commit, even when the parsed value equals the
                // previous one. Enter followed by leaving the box therefore raises it twice.
                EventRaiser.Raise(mValueEditChanged);
            }
            catch (Exception)
            {
                UpdateText();
            }
        }//* CommitUserInput

        /// <summary>
        /// Sets the unit variable
        /// </summary>
        /// <param name="unitName">Name of the unit.</param>
        private void SetUnit(string unitName)
        {
            double val = 0;
            if (mUnit != null)
            {
                mUnit.OutputChanged -= OnUnitValueChanged;
                // The current value is kept across the unit change, so only the unit and its
                // display change.
                val = mUnit.Value;
                mUnit.Dispose();
            }
            
            mUnit = new BoundParameter(mUnitSystem,unitName,val);
            mUnit.OutputChanged += OnUnitValueChanged;
        } //* setUnit

        /// <summary>
        /// Sets the text on this control.
        /// </summary>
        private void UpdateText()
        {
            Text = mUnitSystem.FormatWithSymbol(mUnit.UnitName, mUnit.Value);
            // mLastText is recorded here but never read in the shown code.
            mLastText = Text;
        } //* setText

        /// <summary>
        /// Handles the OutputChanged event of the mUnit parameter.
        /// </summary>
        /// <param name="value">The value.</param>
        private void OnUnitValueChanged(double value)
        {
            UpdateText();
        } //* mUnit_ValueChanged
        #endregion
    }
}

namespace S4.GUI.WinForms.ExtendedControls
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.ComponentModel;

    using s4dti;
    using Measurement;
    using S4.Core;

    /// <summary>
    /// unit type up-down control with configurable unit system.
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public class UnitUpDown : DomainUpDown
    {
        #region Declarations
        private IUnitManager mUnitSystem;
        private BoundParameter mUnit;
        bool mIsDisposed;
        private Action mValueEditChanged;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public double Value
        {
            get { return mUnit.Value; }
            set { mUnit.Value = value; }
        } //* Value

        /// <summary>
        /// Gets or sets the name of the unit.
        /// </summary>
        /// <value>The name of the unit.</value>
        public string UnitSymbol
        { 
            get { return mUnit.UnitName; }
            set
            {

                SetUnit(value);
            }
        } //* UnitSymbol

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        [Browsable(false)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        } //* Text

        /// <summary>
        /// Gets or sets the unit system.
        /// </summary>
        /// <value>The unit system.</value>
        [Browsable (false)]
        public IUnitManager UnitSystem
        {
            get { return mUnitSystem; }
            set
            {
                mUnitSystem = value;
                SetUnit(mUnit.UnitName);
                UpdateText();

            } //* set
        } //* UnitSystem
        #endregion

        #region Constrcution and Destruction

        /// <summary>
        /// Default constructor
        /// </summary>
        public UnitUpDown()
        {
            mUnitSystem = new NullUnitManager();
            SetUnit("Length");
            // The text is formatted immediately, so the box shows "0" in the default unit right
            // from construction.
            UpdateText();
        }
        #endregion

        #region View

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {

            //Is usually called several times --> guard
            if (mIsDisposed)
                return;

            // Only the parameter is disposed here; its OutputChanged handler is not detached.
            if (disposing)
                if (mUnit != null)
                    mUnit.Dispose();

            mIsDisposed = true;
            base.Dispose(disposing);

        } //* Dispose

        /// <summary>
        /// Sets the unit variable
        /// </summary>
        /// <param name="unitName">Name of the unit.</param>
        private void SetUnit(string unitName)
        {
            double val = 0;

            if(mUnit != null)
            {
                // The value is read before the old parameter is disposed, so it carries over into
                // the new unit.
                val = mUnit.Value;
                mUnit.OutputChanged -= OnUnitValueChanged;
                mUnit.Dispose();
            }
            
            mUnit = new BoundParameter(mUnitSystem,unitName,val);
            mUnit.OutputChanged += OnUnitValueChanged;
        } //* setUnit

        void OnUnitValueChanged(double unitValue)
        {
            UpdateText();
        }

        void UpdateText()
        {
            Text = mUnitSystem.FormatWithSymbol(mUnit.UnitName,mUnit.Value);
        }
        #endregion

        #region Event-Handling
        /// <summary>
        /// An event, UserChanged, that clients can use to be notified whenever 
        /// the user changes the value.
        /// </summary>
        [Browsable(true)]
        [System.ComponentModel.Category("Unit")]
        [Description("Raised when user changes value")]
        public event Action UserChanged
        {
            add
            {
                Action handler = mValueEditChanged;
                Action prevHandler;

                do
                {
                    prevHandler = handler;
                    Action newHandler = (Action)System.Delegate.Combine(prevHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<Action>(ref mValueEditChanged, newHandler, prevHandler);
                }
                while (handler != prevHandler);

            }
            remove
            {
                Action handler = mValueEditChanged;
                Action prevHandler;

                do
                {
                    prevHandler = handler;
                    Action newHandler = (Action)System.Delegate.Remove(prevHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<Action>(ref mValueEditChanged, newHandler, prevHandler);
                }
                while (handler != prevHandler);

            }
        }
        #endregion

        #region Overrides and Non-Base Forwards
        /// <summary>
        /// Called when [up button].
        /// </summary>
        public override void UpButton()
        {
            // The step size comes from the unit system and depends on the unit and the current
            // value. Setting the value triggers OutputChanged, which refreshes the text before
            // UserChanged is raised.
            mUnit.Value += mUnitSystem.ToSi(this.UnitSymbol, mUnit.Value);
            EventRaiser.Raise(mValueEditChanged);
        }

        /// <summary>
        /// Called when [down button].
        /// </summary>
        public override void DownButton()
        {
            // The decrement is subtracted, so GetDecrement is expected to return a positive step
            // size.
            mUnit.Value -= mUnitSystem.ToSiPrefixedAlt(this.UnitSymbol, mUnit.Value);
            EventRaiser.Raise(mValueEditChanged);
        } //* DomainDown_DownButton        


        /// <summary>
        /// Raises the <see cref="E:System.Windows.Controls.Control.KeyPress"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.KeyEventArgs"/> that contains the event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
                CommitUserInput();

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Called when [leave].
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnLeave(EventArgs e)
        {

            CommitUserInput();
            base.OnLeave(e);
        }

        /// <summary>
        /// Sets the User input to unit values
        /// </summary>
        private void CommitUserInput()
        {

            try
            {

                // The same parse-or-revert rule as UnitTextBox applies. An invalid entry restores
                // the formatted value and raises nothing.
                mUnit.Value = mUnitSystem.ParseValue(Text, UnitSymbol);
                UpdateText();
                EventRaiser.Raise(mValueEditChanged);
            }
            catch (Exception)
            {
                UpdateText();
            }
        }
        #endregion
    }
}

namespace S4.GUI.WinForms.ExtendedControls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Drawing;
    using System.Windows.Forms;

    public static class ScreenUtil
    {
        public static bool IsFullyOnScreen(Point Location, Size Size)
        {
            // The four points are the corners in clockwise order: top left, top right, bottom
            // right, bottom left.
            List<Point> Points = new List<Point>();

            Points.Add(Location);

            Point L = new Point(Location.X, Location.Y);
            // The right and bottom corners are offset by the full width and height, not width-1
            // and height-1. For example, a window at (0,0) with size 100x50 tests the point
            // (100,50).
            L.Offset(Size.Width, 0);
            Points.Add(L);

            L = new Point(Location.X, Location.Y);
            L.Offset(Size.Width, Size.Height);
            Points.Add(L);

            L = new Point(Location.X, Location.Y);
            L.Offset(0, Size.Height);
            Points.Add(L);


            int I = 0;

            foreach (Screen S in Screen.AllScreens)
            {
                Rectangle SR = S.WorkingArea;

                foreach (Point P in Points)
                    if (SR.Contains(P))
                        I++;
            }

            // Each corner point is counted once per working area that contains it, so the result
            // is true only when the four corner hits total exactly four. A corner lying inside two
            // overlapping working areas adds two hits. A corner sitting on a right or bottom edge
            // is not contained, because Rectangle.Contains excludes those edges.
            return I == 4;
        }
    }
}
