using System.ComponentModel.Composition;
using Equalizer.Model;

namespace Licensing
{
	[Export]
	internal class ActiveFilterMonitorFactory : IHandleFactoryC
	{
			public IHandle Create(pwhz channel)
			{
				return new ActiveFilterMonitor(channel);
			}
	}
}
