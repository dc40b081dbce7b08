/*
 * Creates a step controller for a sequence of image-info items.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface IStepFactory
    {
        Licensing.IStep CreateController(System.Collections.Generic.IEnumerable<Licensing.IImageInfo> items);
    }
}
