/*
 * Calls the registration or initialization methods of fifteen types in a fixed sequence, from
 * network and signal types through sound sources, filters, connections and optimizer settings to
 * the system definition wrapper.
 */
namespace Licensing
{
    class StartupRegistrar
    {
        /// <summary>
        /// Nothing in this method guards against a second call, so calling it again repeats every
        /// registration.
        /// </summary>
        internal static void InitializeServices()
        {
            s4sin.NetworkInitializer.Register();
            s4si.SignalTypes.Register();
            s4siso.SoundSourceRegistry.Register();
            Equalizer.Model.FilterModelInitializer.Initialize();
            SoundSourceProcessor.RegisterProcessor();
            SoundSourceNetworkModel.RegisterModel();
            SoundSourceMatrix.Register();
            FilterSet.RegisterFactory();
            GlobalNetwork.RegisterFactory();
            ConnectionSnapshot.ConnectionEntry.RegisterConnection();
            ConnectionSnapshot.RegisterType();
            OptimizerSettings.RegisterSettings();
            ReceiverAreaTargetInfo.RegisterType();
            ReceiverAreaTargetInfos.RegisterType();
            s4fs.SystemDefinitionWrapper.RegisterType();
        }
    }
}
