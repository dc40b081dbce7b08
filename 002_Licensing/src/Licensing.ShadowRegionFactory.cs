/*
 * Exported factory that keeps the projection plane, barrier history and layout provider it was
 * built with. Each call combines them with that call's scene and two frame sources into a new
 * ShadowRegion, which stays subscribed to all of them until disposed.
 */
using TELVETIX;
using TELVETIX.SB.Base;
using Geometry;
using System.ComponentModel.Composition;
namespace Licensing {
[Export]
internal class ShadowRegionFactory: IRenderFactory {
private readonly IHistoryProvider barriers;
private readonly ILayoutProvider layoutProvider;
private readonly IPositionable projectionPlane;
public ShadowRegionFactory(IPositionable projectionPlane, IHistoryProvider barriers, ILayoutProvider layoutProvider) {
this.projectionPlane = projectionPlane;
this.barriers = barriers;
this.layoutProvider = layoutProvider;
}
public IVoiceHandle CreateRender(IScene soundSourcePosition, IFrameSource upperElement, IFrameSource lowerElement) {
return (new ShadowRegion(soundSourcePosition, upperElement, lowerElement, barriers, projectionPlane, layoutProvider));
}
}
}
