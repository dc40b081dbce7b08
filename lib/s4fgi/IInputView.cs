using System;
using System.Collections.Generic;

namespace s4fgi
{
    /// <summary>
    /// A loudspeaker's input configurations: a choice of configuration by name and the filter
    /// views of the chosen one.
    /// </summary>
    public interface IInputView
    {
        /// <summary>Raised with the configuration name the user chose.</summary>
        event Action<string> SelectionEdited;
        void SetChoices(IEnumerable<string> names);
        /// <summary>The view itself, for the panel that shows it.</summary>
        object GetSelected();
        void ShowSelected(string name);
        void ShowNoChoices();
        void ClearContent();
        void AddContent(object content);
    }
}
