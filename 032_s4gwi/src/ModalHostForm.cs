/*
 * Hosts child controls in a fixed-border modal dialog that grows and shrinks to fit them. Children
 * that implement IInputListener receive forwarded key-down and mouse-wheel events, while Escape
 * and window close both raise EscapePressed. Closing works in two phases: a close attempt is
 * cancelled unless a handler calls RequestClose during EscapePressed, and the form disposes itself
 * once closed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using FileDialogs;

namespace s4gwi
{
    public class ModalHostForm : Form, IModalHostView
    {
        public ModalHostForm()
        {
            InitializeComponent();
            KeyPreview = true;
            MouseWheel += HandleMouseWheel;
            // ShowDialog only hides a form when it closes, so this handler disposes it; the
            // instance cannot be shown again afterwards.
            FormClosed += HandleFormClosed;
        }

        public void ShowModal()
        {
            // InitializeComponent sets the start position to Manual, so a stored point takes
            // effect; without SetStartLocation the dialog is centred on its parent.
            if (hasStartLocation)
                Location = startLocation;
            else
                StartPosition = FormStartPosition.CenterParent;

            ShowDialog();
        }

        public void AddChild(object child)
        {
            Controls.Add(child as Control);
            var v = child as IInputListener;
            if (v != null)
                inputListeners.Add(v);
        }

        /// <summary>
        /// While a close is in progress, isClosing is true. A call from an EscapePressed handler
        /// then only sets the flag and lets the pending close finish, without starting a nested
        /// Close.
        /// </summary>
        public void RequestClose()
        {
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
            // Example: if the screen found for the point has X 0 and width 1920, x 2000 moves the
            // point to that screen's top-left corner (0, 0); other points are kept.
            var screenWhereMouseIs = Screen.GetBounds(new Point(x, y));
            if (x > screenWhereMouseIs.X + screenWhereMouseIs.Width)
            {
                x = screenWhereMouseIs.X;
                y = screenWhereMouseIs.Y;
            }

            startLocation = new Point(x, y);
            hasStartLocation = true;
        }

        public Point GetLocation()
        {
            return Location;
        }

        public Size GetSize()
        {
            return Size;
        }

        public void SetContentSize(int width, int height)
        {
            Size = new Size(width, height);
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

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape is consumed here, so neither the listeners nor the base processing see it.
            // Every other key reaches all listeners before normal processing.
            if (keyData == Keys.Escape)
            {
                s4co.EventRaiser.Raise(EscapePressed);
                return true;
            }

            ForwardKeyDown(new KeyEventArgs(keyData));
            return base.ProcessCmdKey(ref msg, keyData);
        }

        public event Action EscapePressed;

        private bool closeRequested;

        private bool isClosing;

        private Point startLocation;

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
            // The close goes ahead only if closeRequested is true, and that flag is never cleared.
            // A close started by RequestClose also raises EscapePressed here.
            isClosing = true;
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
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ClientSize = new Size(144, 12);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            Name = "ModalHostView";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.Manual;
            Text = "ModalHostView";
            FormClosing += HandleFormClosing;
            ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;

        private void HandleFormClosed(object sender, FormClosedEventArgs e)
        {
            Dispose();
        }
    }
}
