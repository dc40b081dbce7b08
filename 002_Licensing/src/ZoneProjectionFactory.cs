/*
 * Exported lookup that creates a ProjectedZoneShape for a zone; every shape shares the max height
 * given at construction.
 */
using System;
using System.ComponentModel.Composition;

namespace Licensing
{
	[Export]
	internal class ZoneProjectionFactory : IPartLookup<IGroupNode2>
	{
		// Fields
		private readonly IScalable maxHeight;

		// Constructor
		public ZoneProjectionFactory(IScalable globalMaxHeight)
		{
			maxHeight = globalMaxHeight;
		}

		// Methods
		public IScope2 CreateProjection(IGroupNode2 zone)
		{
			// A null zone is rejected before any shape is built.
			if (null == zone) {
				throw new ArgumentNullException ("Cannot create projection when zone is null.");
			}
			return new ProjectedZoneShape (zone, maxHeight);
		}
	}
}
