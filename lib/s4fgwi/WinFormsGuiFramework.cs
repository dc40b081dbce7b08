using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The Windows Forms GUI framework. It is created on the GUI thread (the container builds it
    /// there) and marshals through a control made on that thread.
    /// </summary>
    public class WinFormsGuiFramework : s4fgi.GuiFramework
    {
        private readonly Control marshaller;

        public WinFormsGuiFramework()
        {
            marshaller = new Control();
            marshaller.CreateControl();
        }

        /// <summary>
        /// A Windows Forms control is hosted as it is; no view at all (a plugin's WPF page that is not
        /// built under Mono) is a blank panel; anything else is taken for a WPF element and put into an
        /// ElementHost.
        /// </summary>
        public override object WrapView(object view)
        {
            Control control = view as Control;
            if (control != null)
            {
                return control;
            }
            if (view == null)
            {
                return new Panel { Dock = DockStyle.Fill };
            }
            return HostWpfElement(view);
        }

        // Kept apart so that WPF's assemblies load only when a WPF element is actually wrapped.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Control HostWpfElement(object element)
        {
            return new System.Windows.Forms.Integration.ElementHost
            {
                Dock = DockStyle.Fill,
                Child = (System.Windows.UIElement)element
            };
        }

        public override void Invoke(Action action)
        {
            if (marshaller.InvokeRequired)
            {
                marshaller.Invoke(action);
                return;
            }
            action();
        }

        public override T Invoke<T>(Func<T> function)
        {
            if (marshaller.InvokeRequired)
            {
                return (T)marshaller.Invoke(function);
            }
            return function();
        }

        public override void BeginInvoke(Action action)
        {
            marshaller.BeginInvoke(action);
        }
    }
}
