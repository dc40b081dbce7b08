/*
 * Exported lookup that turns each line segment into an AimingLineController; all controllers share
 * the one global max height given to the constructor.
 */
using System;
using System.ComponentModel.Composition;

namespace Licensing
{
	[Export]
	internal class LineSegmentProjectionFactory : IPartLookup<IPresetSource>
	{
		// Fields
		private readonly IScalable maxHeight;

		// Constructor
		public LineSegmentProjectionFactory(IScalable globalMaxHeight)
		{
			// Rejecting null here guarantees that every controller this factory creates receives a
			// height.
			if (null == globalMaxHeight) {
				throw new System.ArgumentNullException("Cannot create horizontal "
					+"line segment projection factory without valid global max height.");
			}
			maxHeight = globalMaxHeight;
		}
		
		// Ordinary methods
		public IScope2 CreateProjection(IPresetSource segment)
		{
			return new AimingLineController (segment, maxHeight);
		}
	}
}
