/*
 * Exported factory that wraps each given channel in a new SoundSourceProcessor.
 */
using System.ComponentModel.Composition;

namespace Licensing
{
	[Export]
	internal class ModelFactory : ISoundProjectFactory
	{
		public IAudioProject CreateProject(s4sogll.Channel channel)
		{
			return new SoundSourceProcessor(channel);
		}
	}
}
