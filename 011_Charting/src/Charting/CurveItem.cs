using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Drawing;

namespace Charting
{
    /// <summary>
    /// This is the actual curtain form
    /// </summary>
    public class CurveItem : Form
    {
        //constants
        //window messaging constants (from win32 api
        private const int WM_ACTIVATE = 0x0006;
        private const int WM_NCHITTEST = 0x0084;
        private const int WA_INACTIVE = 0;
        private const int HTTRANSPARENT = -1;

        //Shows a Windows SW_
        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        /// <summary>
        /// Shows the window without activating it, so the covered window keeps the focus.
        /// </summary>
        private const int SW_SHOWNA = 4;

        //other vars        
        private Timer fadeTimer;
        private Bitmap offscreen;
        private Graphics offscreenGraphics;
        private IChartListener animator;
        private int animationCounter;
        private int animationSteps;
        
        private int _fadeInterval;
        private int _fadeAlpha;
        private bool _isModal;
        private Control _parent;
        private bool _fading;
        private System.ComponentModel.IContainer components;

        // Constructor
        public CurveItem()
        {
            //create timer
            fadeTimer = new Timer();
            //set standard interval to 50 milliseconds
            _fadeInterval = 50;
            InitializeComponent();
            fadeTimer.Interval = _fadeInterval;
            //set event
            fadeTimer.Tick += new EventHandler(this.TimerTick);

            //only a control may be selected
            this.SetStyle(ControlStyles.Selectable, false);
            //refresh styles
            this.UpdateStyles();

            //set standard fade values
            Alpha = 0;
            // Backing field of Duration, in milliseconds like the interval: with 50 ms this gives
            // 250 / 50 + 1 = 6 steps in Play.
            _fadeAlpha = 250;

            //set to modal
            IsModal = true;
        }

        /// <summary>
        /// Interval between effect updates
        /// </summary>
        public int FadeInterval
        {
            set
            {
                if (value <= 0) value = 1;
                // Values of zero or below become 1 ms, since a Windows Forms timer rejects
                // intervals under 1.
                _fadeInterval = value;
                fadeTimer.Interval = value;
                //the duration must not be shorter than one interval
                Duration = Duration;
            }
            get { return _fadeInterval; }
        }
        /// <summary>
        /// Duration of the effect, never shorter than one interval
        /// </summary>
        public int Duration
        {
            get { return _fadeAlpha; }
            set
            {
                // Example: with a 50 ms interval a duration of 20 is stored as 50, which gives 50
                // / 50 + 1 = 2 steps.
                if (value < _fadeInterval) value = _fadeInterval;
                _fadeAlpha = value;
            }
        }
        /// <summary>
        /// Um Eingaben zu sperren oder zu erlauben
        /// </summary>
        public bool IsModal
        {
            set { _isModal = value; }
            get { return _isModal; }
        }
        /// <summary>
        /// Deckungsgrad zwischen 0 und 1 (sichtbar, weniger sichtbar)
        /// </summary>
        public virtual double Alpha
        {
            get { return this.Opacity; }
            set
            {
                // Not going to fully 1 cause it would be as normal
                if (value > 0.999) value = 0.999;
                this.Opacity = value;
            }
        }
        /// <summary>
        /// Stops the curtain and shows it again at its current position.
        /// </summary>
        public void Dismiss()
        {
            // StopCurtain hides the form first, so the new screenshot shows what lies beneath it
            // and not the curtain.
            StopCurtain();
            DoEffect((IWin32Window)null);
        }
        /// <summary>
        /// Shows this curtain form for a given window.
        /// </summary>
        /// <param name="parent"></param>
        public void CoverWindow(IWin32Window parent)
        {
            StopCurtain();
            // parent must not be null. A handle with no Windows Forms control behind it is not
            // attached, so the curtain keeps its current bounds and does not follow that window.
            Control c = Control.FromHandle(parent.Handle);
            if (c != null)
            {
                this.Show(c);
            }
            DoEffect(parent);
        }

        /// <summary>
        /// Drives an effect on the timer. Calls while a fade runs are ignored, so a new effect only
        /// starts after StopCurtain.
        /// </summary>
        public void Play(IChartListener a)
        {
            if (_fading) return;
            this.animator = a;
            a.Added(this);
            animationCounter = 0;
            // Example: Duration 250 and FadeInterval 50 give 6 steps, and the ticks report
            // counters 0 to 6.
            animationSteps = Duration / FadeInterval + 1;
            _fading = true;
            this.fadeTimer.Start();
        }
        /// <summary>
        /// Opacity drops to 0 before hiding. Can be called repeatedly, since each step also works
        /// on a curtain that is already stopped, detached or hidden.
        /// </summary>
        public void StopCurtain()
        {
            Alpha = 0;
            this.fadeTimer.Stop();
            _fading = false;
            DetachCurtianFromParent();
            Hide();
        }
        public void ShowFade()
        {
            Play(new FadeCurtainEffect());
        }
        public void CloseSafely()
        {
            // Also reached from the finalizer thread and from HandleDestroyed, so the close is
            // marshalled onto the form's thread; Invoke waits until it has run.
            if (this.InvokeRequired)
            {
                this.Invoke(new CloseHandler(CloseSafely));
                return;
            }
            StopCurtain();
            Close();
        }

        /// <summary>
        /// Attaches this curtain form to a given control.
        /// </summary>
        /// <param name="c"></param>
        private void Show(Control c)
        {
            //deregister from the previous parent
            if (_parent != null)
            {
                // Handlers on the previous top-level control are removed first, so moving that
                // window no longer drags this curtain.
                this.DetachCurtianFromParent();
            }

            //get rectangle of new window
            Rectangle r = GetWindowRectangle(c);

            //set location
            if (this.Bounds != r) this.Bounds = r;
            //register for LocationChange event of top level control and add a handler for its disposal
            c.TopLevelControl.LocationChanged += new EventHandler(this.TopLevelControlLocationChanged);
            // The curtain closes together with the window it covers.
            c.TopLevelControl.HandleDestroyed += new EventHandler(this.TopLevelControlHandleDestroyed);

            //set owner form (so it won't appear behind parent)
            if (this.Owner == null)
            {
                // Owner is only set the first time; covering another window later keeps the first
                // owner. A top-level control that is not a Form gives null here.
                this.Owner = (c.TopLevelControl as Form);

                //set window on top
                this.BringToFront();
            }

            //save parent
            _parent = c;
        }
        private void DetachCurtianFromParent()
        {
            if (_parent != null)
            {
                //deregister event handlers from the previous top level control
                if (_parent.TopLevelControl != null)
                {
                    // A fresh delegate for the same method and target compares equal, so this
                    // removes the handler added in Show.
                    _parent.TopLevelControl.LocationChanged -= new EventHandler(this.TopLevelControlLocationChanged);
                    _parent.TopLevelControl.HandleDestroyed -= new EventHandler(this.TopLevelControlHandleDestroyed);
                }
            }
            _parent = null;
        }
        private Rectangle GetWindowRectangle(Control c)
        {
            Control tc = c.TopLevelControl;
            Control p = c;
            //get relative rectangle
            if (tc != p)
            {
                // A child's Bounds are relative to its parent, so its own client origin is mapped
                // to the screen instead. Example: a 100 x 50 child gives a 100 x 50 rectangle
                // starting at that child's client origin on screen.
                Rectangle rc = c.Bounds;
                rc.X = 0;
                rc.Y = 0;

                return c.RectangleToScreen(rc);
            }
            else
            {
                // A top-level control's Bounds are already in screen coordinates.
                return c.Bounds;
            }
        }

        void TopLevelControlLocationChanged(object sender, EventArgs e)
        {
            // Only the position follows the window; a size change of the covered control is not
            // tracked here.
            Rectangle r = GetWindowRectangle(_parent);
            this.Left = r.X;
            this.Top = r.Y;

            //moving window has caused render bug so just refresh
            this.Refresh();
        }
        void TopLevelControlHandleDestroyed(object sender, EventArgs e)
        {
            CloseSafely();
        }

        protected override void OnResize(EventArgs e)
        {
            // A resize stops any running fade and rebuilds the buffers at the new size, so
            // DoEffect copies into a bitmap that matches the form.
            StopCurtain();
            //create new buffers
            CleanUpOffscreen();
            Graphics tg = this.CreateGraphics();
            offscreen = new Bitmap(this.Bounds.Width, this.Bounds.Height, tg);
            offscreenGraphics = Graphics.FromImage(offscreen);
            tg.Dispose();

            base.OnResize(e);
        }
        private void DoEffect(IWin32Window window)
        {
            //do screenshot and do pictures
            Graphics ts = this.CreateGraphics();
            // Copies the screen area under the form into the buffer at 0,0. Callers hide the
            // curtain beforehand, so the covered content is what gets captured.
            offscreenGraphics.CopyFromScreen(
                this.Bounds.Left,
                this.Bounds.Top,
                0,
                0,
                this.Bounds.Size);
            this.BackgroundImage = offscreen;
            // Opacity 0 together with counter 0 is the marker OnPaint uses to make the curtain
            // visible once the image is in place.
            Alpha = 0;
            animationCounter = 0;
            ts.Dispose();

            //I am sure this is 50% x86 defiant... but hey it works (maybe also x64)
            ShowWindow(this.Handle, SW_SHOWNA);
            this.Refresh();
        }
        private void TimerTick(object sender, EventArgs e)
        {
            // On the last step End runs and the timer stops, and Moved is not called again.
            if (animationCounter >= animationSteps)
            {
                animator.End(this);
                StopCurtain();
                return;
            }
            animator.Moved(this, animationCounter, animationSteps);
            //animation counter just for convenience
            animationCounter++;
        }
        /// <summary>
        /// Paints the Screen once the buffer exists
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (offscreen != null)
            {
                // Only the first paint after DoEffect raises the opacity. After the first tick the
                // counter is above 0, so the effect's alpha is left alone.
                if (Alpha == 0 && animationCounter == 0)
                {
                    Alpha = 0.999;
                }
                base.OnPaint(e);
            }
        }

        /// <summary>
        /// Filterfunktion für Nachrichten
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                //activate window will focus the previously active window
                case WM_ACTIVATE:
                    // The low word of WParam is the activation state. When activating, LParam
                    // holds the window being deactivated, and that window gets the focus back.
                    int loWord = (int)m.WParam & 0xffff;
                    //when not inactive we got activated
                    if (loWord != WA_INACTIVE)
                    {
                        if (m.LParam != IntPtr.Zero)
                        {
                            //when no such control then ignore this
                            Control c = Control.FromHandle(m.LParam);
                            if (c != null)
                            {
                                //focus it
                                c.Focus();
                            }
                        }
                    }
                    break;

                //a modal curtain lets the mouse pass through while fading
                case WM_NCHITTEST:
                    // When not modal, or not fading, the default hit test applies and the curtain
                    // receives the mouse itself.
                    if (_isModal)
                    {
                        if (_fading)
                        {
                            m.Result = (IntPtr)HTTRANSPARENT;
                            return;
                        }
                    }
                    break;
            }

            //send all remaining messages to base WndProc()
            base.WndProc(ref m);
        }

        /// <summary>
        /// Form windows always needs to clean up
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.DetachCurtianFromParent();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            this.CleanUpOffscreen();
            base.Dispose(disposing);
        }
        private void CleanUpOffscreen()
        {
            if (offscreenGraphics != null) offscreenGraphics.Dispose();
            if (offscreen != null) offscreen.Dispose();
            // Fields are cleared so a second call, e.g. from OnResize and then Dispose, disposes
            // nothing twice.
            offscreenGraphics = null;
            offscreen = null;
        }
        #region InitializeComponent
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LoadingCurtainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "LoadingCurtainForm";
            this.Alpha = 0.99;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "LoadingCurtainForm";
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// Signature of CloseSafely, for Invoke.
        /// </summary>
        private delegate void CloseHandler();
    }
}
