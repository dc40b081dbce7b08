/*
 * Disposable read-write visibility of coverage areas, with a change event.
 */
using System;

namespace Licensing
{
    internal interface IToggleSource : IDisposable
    {
        bool AreCoverageAreasVisible { get; set; }
        event System.Action CoverageAreasVisibleChanged;
    }
}
