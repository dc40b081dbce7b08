/*
 * Fills a toolbar view with the items of the profile view that the resolver creates for the
 * pauseable selection, and returns its tool strip from Get. Null arguments throw at construction.
 */
#pragma warning disable 1591

namespace Licensing
{
	internal class ToolbarBinding : IObjectGetter
	{
		private s4fgi.IToolbarView toolbar;

		public ToolbarBinding(s4fgi.IToolbarView toolbarView, IResolver toolbarItemsController, IPauseable lockableSelection)
		{
			Validation.ArgumentGuard.ThrowIfNullNamed(toolbarView, "toolbar");
			Validation.ArgumentGuard.ThrowIfNullNamed(toolbarItemsController, "toolbarItemsController");
			Validation.ArgumentGuard.ThrowIfNullNamed(lockableSelection, "lockableSelection");
			toolbar = toolbarView;
			toolbar.AddItems(toolbarItemsController.CreateProfileView(lockableSelection).GetItems());
		}

		public object Get()
		{
			return toolbar.GetToolStrip();
		}
	}
}
