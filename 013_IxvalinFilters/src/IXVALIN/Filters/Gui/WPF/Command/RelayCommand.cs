/*
 * Wraps a parameterless action as a WPF ICommand. Execute ignores its parameter and runs the
 * action, and CanExecute always reports true.
 */
namespace IXVALIN.Filters.Gui.WPF.Command
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    public class RelayCommand : System.Windows.Input.ICommand
    {
        private readonly System.Action<object> action;
        public RelayCommand(System.Action action)
        {
            // The lambda discards the command parameter, so one stored Action<object> can serve
            // Execute.
            this.action = (new System.Action<object>((op) => { action(); }));
        }
        /// <summary>
        /// Nothing in this class raises this event, so bound controls never re-query CanExecute.
        /// </summary>
        public event System.EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public void Execute(object parameter)
        {
            action.Invoke(parameter);
        }
    }
}
