using System;

namespace s4fgi
{
    /// <summary>
    /// The GUI toolkit as the program sees it: runs work on the GUI thread and turns a plugin's
    /// view into something a panel can hold. s4fgwi.WinFormsGuiFramework is the Windows Forms one.
    /// </summary>
    public abstract class GuiFramework
    {
        /// <summary>Wraps a plugin's view (a toolkit control or a WPF element) for a panel.</summary>
        public abstract object WrapView(object view);

        /// <summary>Runs the action on the GUI thread and waits for it.</summary>
        public abstract void Invoke(Action action);

        /// <summary>Runs the function on the GUI thread and returns its result.</summary>
        public abstract T Invoke<T>(Func<T> function);

        /// <summary>Queues the action to the GUI thread and returns at once.</summary>
        public abstract void BeginInvoke(Action action);
    }
}
