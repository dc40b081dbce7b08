/*
 * Internal contract that exposes one double value and an event for when it changes.
 */
using System;

namespace Geometry
{
    internal interface IScalarSource
    {
        event Action ScalarChanged;
        double Scalar { get; }
    }
}
