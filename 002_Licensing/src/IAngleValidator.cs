/*
 * Answers, as a bool, whether a sequence of angled line-array elements matches a given patch
 * table.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface IAngleValidator
    {
        bool IsMatchingSequence(System.Collections.Generic.IEnumerable<BRASATRA.Plugin.LineArrayElements.IElementWithAngle> elements, Licensing.IPatchTable table);
    }
}
