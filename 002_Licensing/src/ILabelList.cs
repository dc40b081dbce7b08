/*
 * Exposes a sequence of name strings.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface ILabelList
    {
        System.Collections.Generic.IEnumerable<string> Names { get; }
    }
}
