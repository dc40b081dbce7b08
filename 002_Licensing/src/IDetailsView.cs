/*
 * Read-only description of an arrangement: identity and layout strings, an origin point, spacing
 * and offset values, a list of element points, per-element names, labels and counts, and a
 * selection tracker.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface IDetailsView
    {
        string Id { get; }
        string Label { get; }
        s4co.Point3D Origin { get; }
        double Spacing { get; }
        System.Collections.Generic.List<s4co.Point3D> Elements { get; }
        double Offset { get; }
        string Name { get; }
        string Kind { get; }
        string Layout { get; }
        /// <summary>
        /// The three per-element sequences are separate members; the interface itself does not tie
        /// their lengths together.
        /// </summary>
        System.Collections.Generic.IEnumerable<string> ElementNames { get; }
        System.Collections.Generic.IEnumerable<string> ElementLabels { get; }
        System.Collections.Generic.IEnumerable<int> ElementCounts { get; }
        Licensing.ISelectionTracker Configuration { get; }
    }
}
