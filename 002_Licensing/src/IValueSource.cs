/*
 * Sound pressure summation limit frequency and complex switch, which share a single change event.
 */
using System;

namespace Licensing
{
    internal interface IValueSource
    {
        double SoundPressureSummationLimitFrequency { get; set; }
        bool SoundPressureSummationComplexEnabled { get; set; }
        event System.Action SoundPressureSummationChanged;
    }
}
