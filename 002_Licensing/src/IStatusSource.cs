/*
 * Group cabinet gains switch and group size, each with its own change event.
 */
using System;

namespace Licensing
{
    internal interface IStatusSource
    {
        bool GroupCabinetGainsEnabled { get; }
        int GroupCabinetGainsGroupSize { get; }
        event System.Action GroupCabinetGainsEnabledChanged;
        event System.Action GroupCabinetGainsGroupSizeChanged;
    }
}
