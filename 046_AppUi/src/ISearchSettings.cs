/*
 * A free-text search setting with its available terms and a change event.
 */
using System;
using System.Collections.Generic;

namespace App.Ui
{
    public interface ISearchSettings
    {
        event Action SettingsChanged;

        IEnumerable<String> AvailableTerms { get; }

        String SearchText { get; set; }
    }
}
