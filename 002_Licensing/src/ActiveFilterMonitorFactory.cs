using System.ComponentModel.Composition;
using S4.GUI.VirtualEQ.Model;

namespace Licensing
{
	[Export]
	internal class ActiveFilterMonitorFactory : IHandleFactoryC
	{
			public IHandle Create(IChannelAccessor channel)
			{
				return new ActiveFilterMonitor(channel);
			}
	}
}
