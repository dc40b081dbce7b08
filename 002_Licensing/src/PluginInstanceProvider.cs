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

        /// <summary>
        /// The plugin changed the number of outputs of the sound source it runs for: the source announces a change
        /// of its configuration, so that what shows or routes its outputs reads them again.
        /// </summary>
        public void OnOutputsChanged(ISoundSourceItem item, BRASATRA.Plugin.VDSP.ChangeOutCountOp.IChangeOutputsOperation operation)
        {
            item.OnProjectChanged(this, Option.ConfigurationChanged, BRASATRA.Focus.Model.ProjectChangedStage.None);
        }
    }
}
