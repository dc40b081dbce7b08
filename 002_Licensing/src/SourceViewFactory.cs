/*
 * Wraps each point and element in a new SoundSourceView; a null element throws
 * ArgumentNullException.
 */
using System.ComponentModel.Composition;
namespace Licensing
{
	[Export]
	internal class SourceViewFactory : IConnector
	{
		public IToggleable Connect( IPoint point, IRefreshable4 element )
		{
			return new SoundSourceView( point, element );
		}
	}
}
