/*
 * Disposable view settings: sound sources shown behind, level lines, minimum and maximum pixel
 * distances, and audience and origin indicators. Each of the four flags has a change event, but
 * the two pixel distances have none.
 */
using System;

namespace Licensing
{
    internal interface IStatusReader : IDisposable
    {
        bool SoundSourceShowBehind { get; }
        bool ShowLevelLines { get; }
        double MinPixelDistance { get; }
        double MaxPixelDistance { get; }
        bool ShowAudienceIndicators { get; }
        bool ShowOriginIndicator { get; }
        event System.Action SoundSourceShowBehindChanged;
        event System.Action ShowLevelLinesChanged;
        event System.Action AudienceIndicatorsChanged;
        event System.Action OriginIndicatorChanged;
    }
}
