/*
 * Internal contract that starts loading a Position from names, values and settings. It returns a
 * loader whose ResultTask gives the result and which can be asked to cancel.
 */
using System.Collections.Generic;

namespace Geometry
{
    internal interface IDataLoader
    {
        IAsyncLoader<Position> Load(IEnumerable<string> names, IEnumerable<double> values, InterpolationMode interpolation, double scalar, ResolutionLevel resolution, SmoothingMode smoothing);
    }
}
