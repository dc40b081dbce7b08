/*
 * Checks whether an ordered run of elements with angles forms a valid sequence under a patch
 * table. The first element's type must be a key in Inputs, and the number of elements after it
 * must lie within that input segment's range. Every later type must be a key in Outputs, and each
 * adjacent pair must connect with a route whose value is close to the element's angle to the next
 * one. The first failed check returns false, and an empty run is never valid.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Persistence2;
using Geometry;

namespace Licensing
{
    /// <inheritdoc />
    [Export]
    internal class LineArrayValidator : IAngleValidator
    {
        /// <inheritdoc />
        public bool IsMatchingSequence(IEnumerable<BRASATRA.Plugin.LineArrayElements.IElementWithAngle> elements, IPatchTable patchTable)
        {
            var allElements = elements.ToArray();
            if (!allElements.Any())
            {
                return false;
            }
            var firstTypeId = allElements.First().TypeId;
            if (!patchTable.Inputs.ContainsKey(firstTypeId))
            {
                return false;
            }
            var segment = patchTable.Inputs[firstTypeId];
            var followingElements = allElements.Skip(1).ToArray();
            // Only the elements after the first are counted here.
            if (!IsCountInRange(segment, followingElements))
            {
                return false;
            }
            if (!followingElements.All(element => patchTable.Outputs.ContainsKey(element.TypeId)))
            {
                return false;
            }
            if (HasInvalidGaps(patchTable, allElements, firstTypeId, segment.IsVisible))
            {
                return false;
            }
            return true;
        }

        private static bool HasInvalidGaps(IPatchTable patchTable, BRASATRA.Plugin.LineArrayElements.IElementWithAngle[] elements, string firstTypeId, bool reversed)
        {
            for (var index = 0; index < elements.Length - 1; index++)
            {
                var element = elements[index];
                var typeId = element.TypeId;
                var nextTypeId = elements[index + 1].TypeId;
                // When the first type's segment is visible, Connect gets the pair in swapped
                // order, with the next type before the current one.
                var resolver = reversed ? patchTable.Connect(nextTypeId, typeId, firstTypeId) : patchTable.Connect(typeId, nextTypeId, firstTypeId);
                if (resolver == null)
                {
                    return true;
                }
                // The last element's AngleToNextElement is never checked, because the loop stops
                // one element before the end.
                if (!resolver.Routes.Any(route => DoubleExtensions.AlmostEquals(route.Value, element.AngleToNextElement, 5)))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsCountInRange(IPatchSegment segment, BRASATRA.Plugin.LineArrayElements.IElementWithAngle[] elements)
        {
            var count = elements.Length;
            // The count must be at least segment.Count and at most segment.Index; with Count 2 and
            // Index 5, three following elements pass and six fail.
            return count >= segment.Count && !(count > segment.Index);
        }
    }
}
