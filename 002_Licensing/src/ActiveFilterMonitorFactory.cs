/*
 * Exported factory that wraps a given filter in a new ActiveFilterMonitor.
 */
using System.ComponentModel.Composition;
using Equalizer.Model;

namespace Licensing
{
	[Export]
	internal class ActiveFilterMonitorFactory : IHandleFactoryC
	{
			public IHandle Create(IEqFilter channel)
			{
				return new ActiveFilterMonitor(channel);
			}
	}
}
