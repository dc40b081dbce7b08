using System;
using System.Collections.Generic;

namespace BRASATRA.Sync.UI.Interfaces
{
    /// <summary>
    /// The prefilter: offers the terms (manufacturers) to choose from, or none for all items.
    /// </summary>
    public interface ISubView
    {
        /// <summary>
        /// Raised with the chosen terms; empty when all items are to be shown.
        /// </summary>
        event Action<IEnumerable<string>> TermsChosen;

        /// <summary>
        /// Sets the terms to choose from.
        /// </summary>
        void SetTerms(IEnumerable<string> terms);
    }
}
