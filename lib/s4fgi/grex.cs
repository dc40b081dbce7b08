using System;

namespace s4fgi
{
    /// <summary>
    /// A filter-choice block of a speaker's input configuration (002's FilterParameter): the
    /// filters to choose from and the key of the chosen one.
    /// </summary>
    public interface grex
    {
        System.Collections.Generic.IList<BRASATRA.Focus.GUI.Interfaces.BoxInputConfigPanel.IFilterDef> Filters { get; }
        string Value { get; set; }
    }
}
