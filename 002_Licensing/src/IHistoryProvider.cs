/*
 * Supplies point-path profiles and raises ProfilesChanged, which takes no arguments.
 */
using System;
using System.Collections.Generic;

namespace Licensing
{
    internal interface IHistoryProvider
    {
        System.Collections.Generic.IEnumerable<Licensing.PointPath> GetProfiles();
        event System.Action ProfilesChanged;
    }
}
