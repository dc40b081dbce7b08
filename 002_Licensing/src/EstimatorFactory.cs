/*
 * Exported for composition, it builds a fresh editor view model for each sound source it resolves,
 * all sharing the one injected list provider.
 */
using System.ComponentModel.Composition;


namespace Licensing
{
	[System.ComponentModel.Composition.Export]
	internal class EstimatorFactory : Licensing.IResolver3
	{
		private readonly Licensing.IListProvider listProvider;
		public EstimatorFactory(Licensing.IListProvider listProvider)
		{
			this.listProvider = listProvider;
		}
		public Licensing.EditorBase Resolve(Licensing.ISoundSourceItem soundSource)
		{
			return new Licensing.EditorViewModel(soundSource, listProvider);
		}
	}
}
