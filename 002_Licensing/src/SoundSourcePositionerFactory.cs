/*
 * Exported for composition; creates a new SoundSourcePositioner per call, which throws if the
 * panel model is null.
 */
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export]
    internal class SoundSourcePositionerFactory : IMessageSinkFactory
    {
        public IMessageSink2 CreateMessageSink(IPanelModel soundSource, CompositeConstraint constraint)
        {
            return new SoundSourcePositioner(soundSource, constraint);
        }
    }
}
