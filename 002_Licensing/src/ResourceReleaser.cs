/*
 * Exported handler that releases an image shape by disposing it.
 */
using System.ComponentModel.Composition;
namespace Licensing
{
	[global::System.ComponentModel.Composition.Export]
	internal class ResourceReleaser : global::Licensing.IMessageHandler
	{
		public void Release(global::s4dtd.ImageShape shape)
		{
			shape.Dispose();
		}
	}
}
