/*
 * Hands out a new DraggableItem on every GetModel call.
 */
namespace Licensing
{
	internal class DefaultProjectViewFactory : IModelSource
	{
		public IEditable GetModel()
		{
			return new DraggableItem();
		}
	}
}
