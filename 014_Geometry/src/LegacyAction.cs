/*
 * Parameterless delegate, marked obsolete in favour of System.Action and kept for existing
 * callers.
 */
using System;

namespace Geometry
{
    [Obsolete("Use System.Action instead. This will be removed at some point.")]
    public delegate void LegacyAction();
}
