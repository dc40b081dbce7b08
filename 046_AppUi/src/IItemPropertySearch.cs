/*
 * Search terms applied to one named item property; FlagFilterPresenter sets them from the user's
 * choice.
 */
using System;
using System.Collections.Generic;

namespace App.Ui
{
    public interface IItemPropertySearch
    {
        event Action SearchTermsChanged;

        String PropertyName { get; }

        IEnumerable<String> SearchTerms { get; set; }
    }
}
