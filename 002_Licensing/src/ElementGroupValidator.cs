/*
 * Answers two selection questions for visibility decisions: does the tracker hold more than one
 * element group, and does the selected group have any child items?
 */
using System.ComponentModel.Composition;
using System.Linq;

namespace Licensing
{
    [Export]
    internal class ElementGroupValidator : IVisibilityToggle
    {
        public bool HasMultipleElementGroups(ISelectionTracker tracker)
        {
            if (!tracker.Items.Any())
                return false;

            if (tracker.Items.Count() > 1)
                return true;

            // A single item still counts as several groups when any of its nodes has two or more
            // children; for example, one node with 2 children returns true.
            return tracker.Items.ElementAt(0).Nodes.Any(node => node.Children.Count() > 1);
        }
        public bool HasAnyElementGroupItem(ISelectionTracker tracker)
        {
            INamedGroup sourceCluster = tracker.Selected;
            if (sourceCluster == null) return false;

            return sourceCluster.Nodes.SelectMany(node => node.Children).Any();
        }
    }
}
