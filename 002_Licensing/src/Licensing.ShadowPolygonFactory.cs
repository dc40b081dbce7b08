/*
 * Exported layout provider that builds a new VisibilityPolygon per call; all of the geometry work
 * happens in that constructor.
 */
using TELVETIX;
using TELVETIX.SB.Base;
using Geometry;
using System.Collections.Generic;
using System.ComponentModel.Composition;
namespace Licensing {
[Export]
internal class ShadowPolygonFactory: ILayoutProvider {
public ILayoutMetrics MeasureLayout(Interval firstRay, Interval secondRay, ICollection<PointPath> polylines) {
return (new VisibilityPolygon(firstRay, secondRay, polylines));
}
}
}
