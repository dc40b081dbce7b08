using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace whc
{
    /// <summary>
    /// Hosts the native window of an external sound source's own GUI (one that brings no user control):
    /// the window becomes a child of this control, and the keys pressed here are raised as GuiKeyPressed,
    /// because the foreign window does not get them through the program's message loop.
    /// </summary>
    public class ExtGuiControl : Panel
    {
        private IntPtr hostedWindow = IntPtr.Zero;
        private bool keepWindowSize;

        public ExtGuiControl()
        {
            TabStop = true;
        }

        public event EventHandler<ExtGuiEventArgs> GuiKeyPressed;

        /// <summary>
        /// Makes the window a child of this control. With keepWindowSize false the window is fitted to the
        /// control and follows its size; with true the control takes the window's size.
        /// </summary>
        public void AttachWindow(IntPtr windowHandle, bool keepWindowSize)
        {
            if (windowHandle == IntPtr.Zero)
            {
                return;
            }
            hostedWindow = windowHandle;
            this.keepWindowSize = keepWindowSize;
            SetParent(windowHandle, Handle);
            if (keepWindowSize)
            {
                RECT rect;
                if (GetWindowRect(windowHandle, out rect))
                {
                    ClientSize = new System.Drawing.Size(rect.Right - rect.Left, rect.Bottom - rect.Top);
                }
                MoveWindow(windowHandle, 0, 0, ClientSize.Width, ClientSize.Height, true);
            }
            else
            {
                FitWindow();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (!keepWindowSize)
            {
                FitWindow();
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (hostedWindow != IntPtr.Zero && GuiKeyPressed != null)
            {
                GuiKeyPressed(this, new ExtGuiEventArgs(keyData));
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void FitWindow()
        {
            if (hostedWindow != IntPtr.Zero)
            {
                MoveWindow(hostedWindow, 0, 0, ClientSize.Width, ClientSize.Height, true);
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr child, IntPtr newParent);

        [DllImport("user32.dll")]
        private static extern bool MoveWindow(IntPtr window, int x, int y, int width, int height, bool repaint);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr window, out RECT rect);
    }
}
