/*
 * Collection of line-array mechanics elements that raises Changed and maps each element to a frame
 * source or to an int position.
 */
using System;
using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    /// Implements both the generic and the non-generic IEnumerable, so the collection works in
    /// foreach loops and in LINQ.
    /// </summary>
    internal interface IElementCollection : System.Collections.Generic.IEnumerable<BRASATRA.Plugin.LineArrayMechanics.IElement>, System.Collections.IEnumerable
    {
        event System.Action Changed;
        Licensing.IFrameSource GetSource(BRASATRA.Plugin.LineArrayMechanics.IElement element);
        int IndexOf2(BRASATRA.Plugin.LineArrayMechanics.IElement element);
    }
}
