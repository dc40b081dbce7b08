/*
 * Declares what a filter view exposes: its name, its description, the active filter set, separate
 * Rdnet and Local lists of available filter names, and events for value changes and removal.
 */
namespace IXVALIN.Filters.Gui.Interfaces
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using IXVALIN.Filters.Model;
    /// <summary>
    /// This is a separate type from the Model enum with the same member names, so values cross
    /// between the two only by explicit cast.
    /// </summary>
    public enum FilterSetTypes
    {
        Rdnet,
        Local,
    }
    public interface IFilterView
    {
        IXVALIN.Filters.Gui.Interfaces.FilterSetTypes ActiveFilterSet { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        event System.Action ValueChanged;
        System.Collections.Generic.IEnumerable<string> AvailableFiltersRdnet { get; set; }
        System.Collections.Generic.IEnumerable<string> AvailableFiltersLocal { get; set; }
        event System.Action Removed;
    }
}
