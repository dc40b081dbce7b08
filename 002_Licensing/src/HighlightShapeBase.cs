using System;

namespace Licensing
{
    /// <summary>
    /// A hit-test shape of a tool that follows its object's changes and lets them go on Dispose.
    /// </summary>
    internal interface HighlightShapeBase : s4dtd.Curve, IDisposable
    {
    }
}
