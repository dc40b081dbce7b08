using TELVETIX.SB.Base;
using EventRunner;
using System.ComponentModel.Composition;
namespace Licensing {
/// <summary>
/// MEF export that creates a new, empty overlay layer on each call.
/// </summary>
[Export]
internal class OverlayLayerFactory: IRenderableFactory {
public IRenderable CreateRenderable() {
return (new OverlayLayer());
}
}
}
