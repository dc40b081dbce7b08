/*
 * For sources and documents, injects into every plugin the single undo-history object given at
 * construction. The configured item plays no part. Both overloads go through the same helper, and
 * the Default type puts it in the group that ModuleGroup applies first.
 */
using System.ComponentModel.Composition;
using BRASATRA.Plugin;
using BRASATRA.Plugin.UndoHistory;

namespace Licensing
{
    [Export]
    internal partial class UndoHistoryModule : IModuleHandler<IEditableSoundSource>, IModuleHandler<IEditableDocument>
    {
        private readonly IUndoHistory undoHistory;

        public UndoHistoryModule(
            IUndoHistory undoHistory
        )
        {
            // A null undo history fails at construction, naming the parameter, rather than at the
            // first configuration.
            Validation.ArgumentGuard.
                ThrowIfNullNamed(
                    undoHistory,
                    "undoHistory"
                );

            this.undoHistory = undoHistory;
        }

        public void ApplyConfiguration(PluginRegistration registration, IEditableSoundSource soundSource)
        {
            InjectUndoHistory(
                registration
            );
        }

        public PluginInstanceModuleType ModuleType => PluginInstanceModuleType.Default;

        private void InjectUndoHistory(PluginRegistration registration)
        {
            // The same instance goes to every plugin and item, so all plugins share one undo
            // history object.
            registration.PluginInstance.InjectModel(undoHistory);
        }


        public void ApplyConfiguration(PluginRegistration registration, IEditableDocument document)
        {
            InjectUndoHistory(
                registration
            );
        }
    }
}
