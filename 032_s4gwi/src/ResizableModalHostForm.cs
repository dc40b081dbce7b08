/*
 * Hosts a single content control in a resizable modal window whose minimum size is the window's
 * size right after the content is placed. AddChild only stores the content and OnLoad places it,
 * so AddChild must run before ShowModal. Input forwarding, Escape handling and the two-phase close
 * work as in the fixed-size host. EscapePressed fires on Escape and on any close attempt, and
 * closing proceeds only after RequestClose.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using FileDialogs;

namespace s4gwi
{
    public  class ResizableModalHostForm : Form, IModalHostView
    {
        public ResizableModalHostForm()
        {
            InitializeComponent();
            MouseWheel += HandleMouseWheel;
            // The form disposes itself after closing, because ShowDialog leaves closed forms
            // undisposed.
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
            // Each call replaces the stored content, so only the last child is shown, but every
            // child that implements IInputListener stays registered.
            content = child as Control;
            var v = child as IInputListener;
            if (v != null)
                inputListeners.Add(v);
        }

        public void RequestClose()
        {
            closeRequested = true;
            // A call from an EscapePressed handler during closing only sets the flag, which lets
            // that close complete without a nested Close.
            if (!isClosing)
                Close();
        }

        public void SetTitle(string title)
        {
            Text = title;
        }

        public void SetStartLocation(int x, int y)
        {
            var screenWhereMouseIs = Screen.GetBounds(new global::System.Drawing.Point(x, y));
            // A point to the right of the found screen's right edge moves to that screen's
            // top-left corner; for example, X 0, width 1920 and x 2000 give (0, 0).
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
            // The size is only stored here. OnLoad applies it as the outer window size after the
            // minimum size is fixed.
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

            // Anchoring to all four edges makes the content stretch and shrink with the window
            // once it is added.
            content.Location = new System.Drawing.Point(0, 0);
            content.Resize += HandleContentResize;
            content.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(content);
            MinimumSize = Size; // The minimum size of the window is the size of its child
            // Size.Empty is 0 by 0, so an unset or zero content size leaves the window at its
            // minimum, and a stored size replaces the whole outer size.
            if (contentSize != System.Drawing.Size.Empty)
                Size = contentSize;
        }

        private void HandleContentResize(object sender, EventArgs e)
        {
            // Example: content 300 by 200 with a margin of 3 on each side gives a client area of
            // 306 by 206.
            ClientSize = new System.Drawing.Size(
                content.Width + content.Margin.Horizontal,
                content.Height + content.Margin.Vertical);
        }

        /// <summary>
        /// Processes Ctrl+Key combinations and regular keys too.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                s4co.EventRaiser.Raise(EscapePressed);

                return true;
            }

            // Every key except Escape reaches all listeners before the base class processes it.
            ForwardKeyDown(new KeyEventArgs(keyData));

            return base.ProcessCmdKey(ref msg, keyData);
        }

        public event Action EscapePressed;

        private bool hasStartLocation;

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
            // isClosing guards the event, so RequestClose from a handler only sets the flag. The
            // close is then cancelled unless closeRequested is set, and that flag is never reset.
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
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(116, 0);
            KeyPreview = true;
            Name = "ResizableModalHostView";
            ShowIcon = false;
            StartPosition = FormStartPosition.Manual;
            Text = "ResizableModalHostView";
            FormClosing += HandleFormClosing;
            ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;

        private void HandleFormClosed(object sender, FormClosedEventArgs e)
        {
            Dispose();
        }

        private bool closeRequested;

        private System.Drawing.Point startLocation;

        private bool isClosing;

        private Control content;

        private System.Drawing.Size contentSize;
    }
}
