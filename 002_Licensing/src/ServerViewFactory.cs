/*
 * Exported factory that builds an AxisRangeController for a sound project on each call. It passes
 * the injected matrix-editor view factory and theme manager along with the project.
 */
using System.ComponentModel.Composition;
namespace Licensing
{
	[global::System.ComponentModel.Composition.Export]
	internal class ServerViewFactory : global::Licensing.IObjectBoxFactory
	{
		private readonly global::s4fgi.IMatrixEditorViewFactory viewFactory;
		private readonly global::s4dti.ThemeManager themeManager;
		public ServerViewFactory(global::s4fgi.IMatrixEditorViewFactory viewFactory, global::s4dti.ThemeManager themeManager)
		{
			this.viewFactory = viewFactory;
			this.themeManager = themeManager;
		}
		public global::Licensing.IObjectBox Create(global::Licensing.ISoundProject project)
		{
			return new global::Licensing.AxisRangeController(project, this.viewFactory, this.themeManager);
		}
	}
}
