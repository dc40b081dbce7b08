/*
 * Hosts another window inside a Windows Forms user control. A managed control is docked into
 * Controls. A native window is given the child style and reparented under this control. Attaching
 * a native window is queued with BeginInvoke. AttachWindow then sends the control a
 * WM_PARENTNOTIFY message, and WndProc handles it by recording the handle, restyling the window
 * and sizing it to the last WM_SIZE dimensions. Detaching runs synchronously on the UI thread
 * through Invoke and reverses the attach. Tab and Shift+Tab are taken from normal focus handling
 * and raised through KeyPressed.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace WindowHosting
{
    /// <summary>
    /// Carries the key that KeyPressed reports; the setter is private, so the value is fixed at
    /// construction.
    /// </summary>
    public class KeyPressArgs
    {
        private Keys key;
        public KeyPressArgs(Keys key)
        {
            Key = key;
        }
        public Keys Key
        {
            get
            {
                return key;
            }
            private set
            {
                key = value;
            }
        }
    }
    /// <summary>
    /// Holds at most one hosted window at a time, recorded in hostedHandle, and keeps the style and
    /// parent it had before attaching so detaching can restore them.
    /// </summary>
    public class WindowHandleContainer : UserControl
    {
        public delegate void KeyHandler(object sender, KeyPressArgs e);
        private const int WM_PARENTNOTIFY = 0x210;
        private const int WM_SIZE = 5;
        private const int WM_CLOSE = 16;
        private const int GWL_STYLE = -16;
        private const int WS_CHILD = 0x40000000;
        private const int WS_OVERLAPPED = 0;
        private const int WS_CAPTION = 0xC00000;
        private const int WS_SYSMENU = 0x80000;
        private const int WS_THICKFRAME = 0x40000;
        private const int WS_MINIMIZEBOX = 0x20000;
        private const int WS_MAXIMIZEBOX = 0x10000;
        private const int WS_OVERLAPPEDWINDOW = 0xCF0000;
        private const uint SWP_SHOWWINDOW = 0x40u;
        private const uint SWP_FRAMECHANGED = 0x20u;
        private const uint WS_POPUP = 0x80000000u;
        private const int SW_SHOWNORMAL = 1;
        /// <summary>
        /// Last client size taken from WM_SIZE; a window attached later is sized to these values.
        /// </summary>
        private int hostWidth;
        private int hostHeight;
        /// <summary>
        /// Handle waiting for the queued AttachWindow call to run.
        /// </summary>
        private IntPtr pendingHandle;
        private IntPtr originalParent;
        private int originalStyle;
        private bool isManagedControl;
        private IntPtr hostedHandle;
        private global::System.ComponentModel.IContainer components;
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr wnd, int Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll")]
        public static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);
        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr wnd, IntPtr lpRect);
        [DllImport("user32.dll")]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
        [DllImport("user32.dll")]
        public static extern IntPtr GetAncestor(IntPtr hwnd, int gaFlags);
        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        public static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern IntPtr SetFocus(HandleRef hWnd);
        public WindowHandleContainer()
        {
            InitializeComponent();
        }
        public IntPtr HostedHandle
        {
            get
            {
                return hostedHandle;
            }
            set
            {
                hostedHandle = value;
            }
        }
        public event KeyHandler KeyPressed;
        public void DetachIfHosted(IntPtr handle)
        {
            // Detaches only if the handle is the one currently hosted, so a stale handle leaves
            // the current window alone.
            if (HostedHandle == handle)
            {
                DetachAsync();
            }
        }
        public void DetachAsync()
        {
            // Invoke blocks until DetachWindow has run on the thread that owns this control.
            Invoke(new MethodInvoker(DetachWindow));
        }
        public unsafe void SetHostedWindow(void* window, bool isManaged)
        {
            if (HostedHandle == (IntPtr)window)
            {
                return;
            }
            // Passing HostedHandle always matches, so any current window is detached first;
            // DetachWindow returns at once when nothing is hosted.
            DetachIfHosted(HostedHandle);
            isManagedControl = isManaged;
            if (isManagedControl)
            {
                // The pointer must be the handle of a Windows Forms control, because FromHandle
                // resolves it to that control object, which is then docked as a child.
                global::System.Windows.Forms.Control control = global::System.Windows.Forms.Control.FromHandle((IntPtr)window);
                control.Show();
                control.Dock = DockStyle.Fill;
                base.Controls.Add(control);
                control.BringToFront();
                HostedHandle = (IntPtr)window;
            }
            else
            {
                // A native window is only queued here; its style and parent change later in
                // AttachWindow.
                BeginAttach((IntPtr)window);
            }
        }
        public void SetHostedControl(global::System.Windows.Forms.Control control)
        {
            if (HostedHandle == control.Handle)
            {
                return;
            }
            DetachIfHosted(HostedHandle);
            // Only the handle is recorded here, marked as a managed control.
            isManagedControl = true;
            HostedHandle = control.Handle;
        }
        public unsafe void SetHostedWindowByHandle(IntPtr handle, bool isManaged)
        {
            SetHostedWindow(handle.ToPointer(), isManaged);
        }
        protected override void WndProc(ref global::System.Windows.Forms.Message m)
        {
            if (m.Msg == WM_PARENTNOTIFY)
            {
                // The low word of wParam is the child event code: 1 for creation and 2 for
                // destruction.
                ushort eventCode = (ushort)((long)m.WParam & 0xFFFFL);
                if (eventCode == 1)
                {
                    HostedHandle = m.LParam;
                    global::System.Console.WriteLine(m.Msg + " " + eventCode + " " + HostedHandle);
                    int value = GetWindowLong(HostedHandle, GWL_STYLE);
                    // Both masks are bitwise complements: the first clears the WS_OVERLAPPEDWINDOW
                    // bits (~0xCF0000) and the second clears WS_THICKFRAME (~0x40000), which
                    // leaves a borderless child.
                    value &= -13565953;
                    value &= -262145;
                    value |= WS_CHILD;
                    SetWindowLong(HostedHandle, GWL_STYLE, value);
                    // SWP_FRAMECHANGED makes the window apply the new style before it is shown at
                    // the stored size.
                    SetWindowPos(HostedHandle, IntPtr.Zero, 0, 0, hostWidth, hostHeight, SWP_FRAMECHANGED);
                    ShowWindow(HostedHandle, SW_SHOWNORMAL);
                    SetWindowPos(HostedHandle, IntPtr.Zero, 0, 0, hostWidth, hostHeight, SWP_SHOWWINDOW);
                }
                else if (eventCode == 2)
                {
                    global::System.Console.WriteLine(m.Msg + " " + eventCode + " " + HostedHandle + " " + m.LParam);
                    if (HostedHandle == m.LParam)
                    {
                        HostedHandle = IntPtr.Zero;
                    }
                }
                else
                {
                    // Other event codes return without calling base.WndProc.
                    m.Result = IntPtr.Zero;
                    return;
                }
            }
            else if (m.Msg == WM_SIZE)
            {
                // Width is the low 16 bits of lParam and height the bits above them; for example,
                // 0x012C0190 gives a width of 400 and a height of 300.
                hostWidth = (int)(long)m.LParam & 0xFFFF;
                hostHeight = (int)(long)m.LParam >> 16;
                if (HostedHandle != IntPtr.Zero)
                {
                    MoveWindow(HostedHandle, 0, 0, hostWidth, hostHeight, bRepaint: true);
                }
            }
            base.WndProc(ref m);
        }
        protected override bool ProcessCmdKey(ref global::System.Windows.Forms.Message k, Keys key)
        {
            // Returning true for these keys stops the default tab navigation, so the KeyPressed
            // subscriber decides where focus goes.
            if (key == Keys.Tab || key == (Keys.Shift | Keys.Tab))
            {
                if (KeyPressed != null)
                {
                    KeyPressed.Invoke(this, new KeyPressArgs(key));
                }
                return true;
            }
            return base.ProcessCmdKey(ref k, key);
        }
        private void AttachWindow()
        {
            try
            {
                // Flag 1 asks GetAncestor for the parent, which DetachWindow uses to return the
                // window.
                originalParent = GetAncestor(pendingHandle, 1);
                int value = GetWindowLong(pendingHandle, GWL_STYLE);
                originalStyle = value;
                // The mask is the complement of WS_POPUP | WS_OVERLAPPEDWINDOW (0x80CF0000), so it
                // strips the popup and frame bits before WS_CHILD is set.
                value &= 2133917695;
                value |= WS_CHILD;
                SetWindowLong(pendingHandle, GWL_STYLE, value);
                SetParent(pendingHandle, base.Handle);
                // Sends this control the notification for a created child, so WndProc restyles,
                // sizes and shows the new window the same way as other children.
                SendMessage(base.Handle, WM_PARENTNOTIFY, (IntPtr)1, pendingHandle);
                SetFocus(new HandleRef(this, pendingHandle));
            }
            catch
            {
            }
        }
        private void DetachWindow()
        {
            if (HostedHandle == IntPtr.Zero)
            {
                return;
            }
            try
            {
                if (isManagedControl)
                {
                    // Removing the managed control from Controls undoes the docking added in
                    // SetHostedWindow.
                    base.Controls.Remove(global::System.Windows.Forms.Control.FromHandle(HostedHandle));
                }
                else
                {
                    SetWindowLong(HostedHandle, GWL_STYLE, originalStyle);
                    // A window that had no parent other than this control cannot be returned, so
                    // it is closed instead.
                    if (originalParent != base.Handle)
                    {
                        SetParent(HostedHandle, originalParent);
                    }
                    else
                    {
                        SendMessage(HostedHandle, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                    }
                }
            }
            catch
            {
            }
            // Runs even after a swallowed exception, so the container is always left empty.
            HostedHandle = IntPtr.Zero;
        }
        private int BeginAttach(IntPtr handle)
        {
            pendingHandle = handle;
            // HostedHandle is set before the attach runs, so a repeat request for the same handle
            // returns early.
            HostedHandle = handle;
            if (handle != IntPtr.Zero)
            {
                BeginInvoke(new MethodInvoker(AttachWindow));
            }
            // The caller ignores this return value.
            return (int)HostedHandle;
        }
        /// <summary>
        /// Leaving the container is reported to KeyPressed as a Tab press.
        /// </summary>
        private void OnContainerLeave(object sender, EventArgs e)
        {
            if (KeyPressed != null)
            {
                KeyPressed.Invoke(this, new KeyPressArgs(Keys.Tab));
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            SuspendLayout();
            base.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Name = "WindowHandleContainer";
            Leave += OnContainerLeave;
            ResumeLayout(performLayout: false);
        }
    }
    /// <summary>
    /// Holds build metadata as compile-time string constants.
    /// </summary>
    internal static class BuildInfo
    {
        internal const string BuildVersion = "3.1.310.3249";
        internal const string BuildLabel = "";
        internal const string BuildYear = "2025";
        internal const string BuildMonth = "11";
        internal const string BuildDay = "25";
    }
}
