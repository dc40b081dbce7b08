/*
 * Ready flag with a parameterless StateChanged event.
 */
using System;

namespace Licensing
{
    internal interface IFlagSource
    {
        bool IsReady { get; }
        event System.Action StateChanged;
    }
}
