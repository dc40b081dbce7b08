/*
 * Creates a session; the filters and the preselected item are optional parameters that default to
 * null.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface IMultiSessionFactory
    {
        Licensing.IMultiSession Create(bool useLocalServer, System.Collections.Generic.IEnumerable<s4synui.Flag> filters = null, s4sy.IQueryResult preselected = null);
    }
}
