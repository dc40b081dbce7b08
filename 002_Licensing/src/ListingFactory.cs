/*
 * Measures one source by wrapping it in a single-item list for a new WeightingGroupObject.
 */
using System.ComponentModel.Composition;

using System.Collections.Generic;

namespace Licensing {
	[Export]
	internal class ListingFactory : IMeasureProvider2 {

		public s4siso.ILevelMeasure Measure(ISoundSourceItem source, IMetrics metrics) {
			return new WeightingGroupObject(new List<ISoundSourceItem> {source}, metrics);
		}
	}
}
