using System;

namespace s4fgi
{
    /// <summary>
    /// A filter-choice block of a speaker's input configuration (002's FilterParameter): the
    /// filters to choose from and the key of the chosen one.
    /// </summary>
    public interface IFilterParameter
    {
        System.Collections.Generic.IList<BRASATRA.Focus.GUI.Interfaces.BoxInputConfigPanel.IFilterDef> Filters { get; }
        string Value { get; set; }

        /// <summary>The key an imported array configuration set for this block; empty when none was imported.</summary>
        S4.Core.Optional<string> ImportedKey { get; set; }
    }
}
