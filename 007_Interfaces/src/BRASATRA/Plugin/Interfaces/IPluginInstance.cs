/*
 * Defines the kinds of plugin modules, and a disposable plugin instance that takes an injected
 * model and returns models, operations, GUIs and controllers by the requested class type.
 */
using System;

namespace BRASATRA.Plugin.Interfaces
{
    public enum PluginInstanceModuleType
    {
        ModelAccess,
        ExternalModel,
        Operation,
        ExternalGui,
        ExternalController
    }

    public interface IPluginInstance : IDisposable
    {
        void InjectModel<T>(T model) where T : class;

        T GetModel<T>() where T : class;

        T GetOperation<T>() where T : class;

        T CreateGui<T>() where T : class;

        T CreateController<T>() where T : class;
    }
}
