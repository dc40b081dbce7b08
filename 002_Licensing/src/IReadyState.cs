/*
 * Expert mode flag with an ExpertModeChanged event.
 */
using System;

namespace Licensing
{
    public interface IReadyState
    {
        bool IsExpertMode { get; }
        event System.Action ExpertModeChanged;
    }
}
