/*
 * Exported for composition, it wraps each requested panel in a new source placement that shares
 * the single injected positionable.
 */
using System.ComponentModel.Composition;


namespace Licensing
{
	[System.ComponentModel.Composition.Export]
	internal class SourceChainFactory : Licensing.ITargetFinder
	{
		private readonly Licensing.IPositionable positionable;
		public SourceChainFactory(Licensing.IPositionable positionable)
		{
			this.positionable = positionable;
		}
		public Licensing.IPlacement FindTarget(Licensing.IPanelModel panel)
		{
			return new Licensing.SourcePlacement2(panel, positionable);
		}
	}
}
