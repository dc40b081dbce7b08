/*
 * Exported factory that builds a pager over a panel's items. Each call wraps the panel in a
 * SourceVisualsCollection covering count items from offset. The visuals are produced by a new
 * ShiftedOutlineVisualFactory made from the positionable, the panel layout, the theme manager and
 * the part factory.
 */
using System.ComponentModel.Composition;
namespace Licensing
{
	[global::System.ComponentModel.Composition.Export]
	internal class SelectableItemPageFactory : global::Licensing.IBuilderI
	{
		private readonly global::s4dti.ThemeManager themeManager;
		private readonly global::Licensing.IPartFactory partFactory;
		public SelectableItemPageFactory(global::s4dti.ThemeManager themeManager, global::Licensing.IPartFactory partFactory)
		{
			this.themeManager = themeManager;
			this.partFactory = partFactory;
		}
		public global::Licensing.IExtendedHandle CreatePager(global::Licensing.IPanelModel panel, global::Licensing.IPositionable positionable, int offset, int count)
		{
			return new global::Licensing.SourceVisualsCollection(panel, new global::Licensing.ShiftedOutlineVisualFactory(positionable, panel.Layout, this.themeManager, this.partFactory), offset, count);
		}
	}
}
