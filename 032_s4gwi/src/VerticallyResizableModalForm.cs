/*
 * Hosts a single content control in a modal window whose height can change but whose width stays
 * fitted to the content. OnLoad fits the client area to the content once, fixes that as the
 * minimum size and applies any stored height. WndProc then rewrites hit-test results so that edges
 * and corners only allow vertical resizing. Input forwarding, Escape handling and the two-phase
 * close follow the other host forms. AddChild must run before ShowModal, because the content is
 * only placed in OnLoad.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using FileDialogs;

namespace s4gwi
{
    public class VerticallyResizableModalForm : Form, IModalHostView
    {
        public VerticallyResizableModalForm()
        {
            InitializeComponent();
            KeyPreview = true;
            MouseWheel += HandleMouseWheel;
            FormClosed += HandleFormClosed;
        }

        public void ShowModal()
        {
            if (hasStartLocation)
                Location = startLocation;
            else
                StartPosition = FormStartPosition.CenterParent;

            ShowDialog();
        }

        public void AddChild(object child)
        {
            // Only the last child is kept as content, but every child that implements
            // IInputListener is still registered.
            content = child as Control;
            var v = child as IInputListener;
            if (v != null)
                inputListeners.Add(v);
        }

        public void RequestClose()
        {
            // While a close is in progress, a call from an EscapePressed handler only sets the
            // flag so that the close can finish.
            closeRequested = true;
            if (!isClosing)
                Close();
        }

        public void SetTitle(string title)
        {
            Text = title;
        }

        public void SetStartLocation(int x, int y)
        {
            var screenWhereMouseIs = Screen.GetBounds(new System.Drawing.Point(x, y));
            // For example, screen X 0, width 1920 and x 2000 give a start point of (0, 0); points
            // inside the screen are kept.
            if (x > screenWhereMouseIs.X + screenWhereMouseIs.Width)
            {
                x = screenWhereMouseIs.X;
                y = screenWhereMouseIs.Y;
            }

            startLocation = new System.Drawing.Point(x, y);
            hasStartLocation = true;
        }

        public System.Drawing.Point GetLocation()
        {
            return Location;
        }

        public System.Drawing.Size GetSize()
        {
            return Size;
        }

        public void SetContentSize(int width, int height)
        {
            // Only the height of this size is used; OnLoad keeps the width fitted to the content.
            contentSize = new System.Drawing.Size(width, height);
        }

        public void SetNotSupportedFlag(bool value)
        {
            if (value)
            {
                throw new NotSupportedException("Not yet supported for windows forms");
            }
        }

        public bool IsEnabled
        {
            get { throw new NotSupportedException("Not yet supported for windows forms"); }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Docking and stretching are turned off first, so fitting the client area to the
            // content cannot resize the content itself.
            content.Dock = DockStyle.None;
            content.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            content.Location = new System.Drawing.Point(0, 0);
            Controls.Add(content);
            ResizeToContent();
            // Only now is the content anchored to every edge, so later height changes stretch it.
            content.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            MinimumSize = Size; // The minimum size of the window is the size of its child
            // A non-empty stored size replaces only the height, and the width stays at the fitted
            // value.
            if (contentSize != System.Drawing.Size.Empty)
                Size = new System.Drawing.Size(Size.Width, contentSize.Height);
        }

        private void ResizeToContent()
        {
            // Example: content 300 by 200 with a margin of 3 on each side gives a client area of
            // 306 by 206.
            ClientSize = new System.Drawing.Size(
                content.Width + content.Margin.Horizontal,
                content.Height + content.Margin.Vertical);
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // The base result for message 0x84 is read as a HitArea. Left and right edges report
            // Caption, so dragging them moves the window instead of widening it. Top and bottom
            // corners report Top and Bottom, so only the height changes.
            if (m.Msg == 0x84)
            {
                var hit = (HitArea) m.Result.ToInt32();
                if (hit == HitArea.Left || hit == HitArea.Right)
                    m.Result = new IntPtr(2);
                if (hit == HitArea.TopLeft || hit == HitArea.TopRight)
                    m.Result = new IntPtr(12);
                if (hit == HitArea.BottomLeft || hit == HitArea.BottomRight)
                    m.Result = new IntPtr(15);
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                // Escape is consumed here; listeners and base processing only see other keys.
                s4co.EventRaiser.Raise(EscapePressed);

                return true;
            }

            ForwardKeyDown(new KeyEventArgs(keyData));

            return base.ProcessCmdKey(ref msg, keyData);
        }

        public event Action EscapePressed;

        private bool hasStartLocation;

        private bool closeRequested;

        private bool isClosing;

        private readonly List<IInputListener> inputListeners = new List<IInputListener>();

        private void HandleMouseWheel(object sender, MouseEventArgs e)
        {
            ForwardMouseWheel(e);
        }

        private void ForwardMouseWheel(MouseEventArgs e)
        {
            foreach (var i in inputListeners)
            {
                i.HandleMouseWheel(e);
            }
        }

        private void ForwardKeyDown(KeyEventArgs e)
        {
            foreach (var i in inputListeners)
            {
                i.HandleKeyDown(e);
            }
        }

        private void HandleFormClosing(object sender, FormClosingEventArgs e)
        {
            isClosing = true;
            // isClosing guards the event, and the close is cancelled unless RequestClose has set
            // closeRequested.
            s4co.EventRaiser.Raise(EscapePressed);
            isClosing = false;
            e.Cancel = !closeRequested;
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
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(130, 5);
            DoubleBuffered = true;
            MaximizeBox = false;
            Name = "VerticallyResizeableModalHostView";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "VerticallyResizeableModalHostView";
            FormClosing += HandleFormClosing;
            ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;

        private void HandleFormClosed(object sender, FormClosedEventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// These are the values the code reads from and writes to the 0x84 message result; WndProc
        /// writes 2, 12 and 15, the Caption, Top and Bottom members.
        /// </summary>
        private enum HitArea
        {
            Caption = 2,
            Left = 10,
            Right = 11,
            Top = 12,
            TopLeft = 13,
            TopRight = 14,
            Bottom = 15,
            BottomLeft = 16,
            BottomRight = 17
        }

        private System.Drawing.Point startLocation;

        private System.Drawing.Size contentSize;

        private System.Windows.Forms.Control content;
    }
}
