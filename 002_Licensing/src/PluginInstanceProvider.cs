using System.ComponentModel.Composition;

namespace Licensing
{
    /// <inheritdoc />
    [Export]
    internal class PluginInstanceProvider : IOutputChangeHandler
    {
        private readonly IOpener opener;

        /// <summary>
        /// The opener is stored and nothing else in this class reads it.
        /// </summary>
        public PluginInstanceProvider(IOpener opener)
        {
            this.opener = opener;
        }
    }
}
