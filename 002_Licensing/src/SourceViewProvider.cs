/*
 * Hands out a new MouseHandleSync on each GetList call, built from the given mouse handles plus
 * the injected connector and point factory, which every list shares.
 */
using System.ComponentModel.Composition;
using BRASATRA.SoundSources.DllInterfaceTypes;
namespace Licensing
{
	[Export]
	internal class SourceViewProvider : IListProvider
	{
		private readonly IConnector connector;
		private readonly IPointFactory pointFactory;
		public SourceViewProvider( IConnector connector, IPointFactory pointFactory )
		{
			this.connector = connector;
			this.pointFactory = pointFactory;
		}
		public ISourceList GetList( IMouseHandles mouseHandles )
		{
			return new MouseHandleSync( mouseHandles, connector, pointFactory );
		}
	}
}
