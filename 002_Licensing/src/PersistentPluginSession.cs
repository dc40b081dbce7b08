/*
 * Extends a linear array with storage for plugins' persistent data, keyed by name. Adding data
 * marks the object as modified. Reading state restores the base state, then loads plugin data from
 * the same store and prefix. Writing state saves the base state, then writes each plugin's data
 * under its own key, and refuses null data.
 */
using System.Collections.Generic;
using BRASATRA.Plugin.Persistence;

namespace Licensing
{
    internal class PersistentPluginSession : LinearArray, IPersistable
    {
        /// <summary>
        /// Only AddPluginData sets this, and to true; nothing in this class sets it back to false.
        /// </summary>
        private bool modified;
        /// <summary>
        /// Keys are the names given to AddPluginData; PersistenceModule passes a plugin's assembly
        /// path, or an empty string.
        /// </summary>
        private readonly PersistentDataDictionary pluginData = new PersistentDataDictionary(
        );

        /// <summary>
        /// All arguments go straight to the base class; plugin data starts empty and is filled only
        /// by later AddPluginData calls.
        /// </summary>
        public PersistentPluginSession(
            SystemView guiHandler,
            s4sogll.LinearrayBlock jsonSerializer,
            IMetrics jsonDeserializer,
            s4sin.SignalBuffer signalNetworkFactory,
            s4sin.SignalBuffer signalNetworkNoSyncFactory,
            GlobalNetwork signalNetwork,
            IValueHolder3 deserializationContextProviderProvider,
            IItemResolver2 soundSourceManipulationSyncer,
            ITransactionFactory appDataProvider,
            IBuilder<
                IEditableSoundSource,
                SystemView,
                s4sogll.LinearrayBlock
            > soundSourceSelectorProvider,
            s4gi.OpenFileFactoryBase requiredInputHandler,
            s4gi.SaveFileFactoryBase errorReportHandler,
            s4gi.MessageBoxFactoryBase warningReportHandler,
            IPlaybackHandleFactory aliDataGetter,
            IBatchWriter appState,
            ISnapshotFactory coleaders,
            IProjectSettings statefulFilterBankGetter
        ) : base(
            guiHandler,
            jsonSerializer,
            jsonDeserializer,
            signalNetworkFactory,
            signalNetworkNoSyncFactory,
            signalNetwork,
            deserializationContextProviderProvider,
            soundSourceManipulationSyncer,
            appDataProvider,
            soundSourceSelectorProvider,
            requiredInputHandler,
            errorReportHandler,
            warningReportHandler,
            aliDataGetter,
            appState,
            coleaders,
            statefulFilterBankGetter
        )
        {
        }

        public void AddPluginData(string name, IPersistentData data)
        {
            pluginData.Add(
                name,
                data
            );

            // Attaching plugin data counts as a change to this object even though no base state
            // was altered.
            Modified =
                true;
        }

        public bool Modified
        {
            get => modified;
            private set => modified = value;
        }

        public override void ReadState(
            Persistence2.IValueStore store,
            string prefix
        )
        {
            // Base state is read first, so the plugin data loads after it, using the store, the
            // prefix and the Label value at that point.
            base.ReadState(
                store,
                prefix
            );

            pluginData.LoadPersistentData(
                store,
                prefix,
                Label
            );
        }

        public override void WriteState(
            Persistence2.IValueStore store,
            string prefix
        )
        {
            base.WriteState(
                store,
                prefix
            );

            // Each entry gets its own key. For example, prefix "Src1" and plugin key "Demo" give
            // "Src1.PluginPersistentData.Demo".
            foreach (KeyValuePair<string, IPersistentData> value in pluginData)
            {
                // Null data aborts with ArgumentNullException after the base state and any earlier
                // entries have already been written to the store.
                if (value.
                        Value.Data ==
                    null)
                {
                    throw new System.ArgumentNullException(
                        "Plugin " + value.
                            Key +
                        " provides invalid data (null.)"
                    );
                }

                store.SetValue(
                    prefix +
                    ".PluginPersistentData." +
                    value.
                        Key,
                    value.
                        Value.Data
                );
            }
        }
    }
}
