/*
 * Exported factory returning a new, empty OverlayLayer on every call.
 */
using TELVETIX.SB.Base;
using S4.Core;
using System.ComponentModel.Composition;
namespace Licensing {
[Export]
internal class OverlayLayerFactory: IRenderableFactory {
public IRenderable CreateRenderable() {
return (new OverlayLayer());
}
}
}
