/*
 * Internal contract that exposes the current plug-in adapter Mode and an event raised when the
 * mode changes.
 */
using IXVALIN.Statics.PluginAdapter;
using System;

namespace Geometry
{
    internal interface IModeSource
    {
        event Action ModeChanged;
        Mode Mode { get; }
    }
}
