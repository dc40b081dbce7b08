/*
 * Exported factory that builds a pager over a panel's items. Each call wraps the panel in a
 * SourceVisualsCollection covering count items starting at offset. The visuals are produced by a
 * fresh SoundSourceVisualFactory made from the three injected builders, the given layout engine
 * and the panel's layout.
 */
using System.ComponentModel.Composition;
namespace Licensing
{
	[global::System.ComponentModel.Composition.Export]
	internal class ItemPageFactory : global::Licensing.IBuilderH
	{
		private readonly global::Licensing.IPartBuilder partBuilder;
		private readonly global::Licensing.IScopeBuilder scopeBuilder;
		private readonly global::Licensing.IScopeBuilderAlt alternativeScopeBuilder;
		public ItemPageFactory(global::Licensing.IPartBuilder partBuilder, global::Licensing.IScopeBuilder scopeBuilder, global::Licensing.IScopeBuilderAlt alternativeScopeBuilder)
		{
			this.partBuilder = partBuilder;
			this.scopeBuilder = scopeBuilder;
			this.alternativeScopeBuilder = alternativeScopeBuilder;
		}
		public global::Licensing.IExtendedHandle CreatePager(global::Licensing.IPanelModel panel, global::Geometry.LayoutEngine layoutEngine, int offset, int count)
		{
			return new global::Licensing.SourceVisualsCollection(panel, new global::Licensing.SoundSourceVisualFactory(this.scopeBuilder, this.alternativeScopeBuilder, this.partBuilder, layoutEngine, panel.Layout), offset, count);
		}
	}
}
