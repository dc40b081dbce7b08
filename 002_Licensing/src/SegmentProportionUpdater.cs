/*
 * Sets Signal_Level to the remaining fraction: start 1 and final 4 give 0.75. Clearing sets it to
 * zero.
 */
namespace Licensing
{
	class SegmentProportionUpdater : IDrawer
	{
		public void Reset ( Segment segment ) { }
		public void SetProportion ( Segment segment, int start, int final ) 
		{
			segment.Signal_Level = 1-(double)start/final;
		}

		public void ClearProportion ( Segment segment ) 
		{
			segment.Signal_Level = 0.0;
		}
	}
}
