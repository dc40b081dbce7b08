/*
 * Applies the angles of a sequence of angled elements to an editable sound source.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface IElementLayout
    {
        void ApplyElementAngles(System.Collections.Generic.IEnumerable<BRASATRA.Plugin.LineArrayElements.IElementWithAngle> elements, Licensing.IEditableSoundSource source);
    }
}
