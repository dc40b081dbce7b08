/*
 * A disposable plugin handle that takes and returns models by type and supplies operations, GUIs
 * and controllers by type parameter.
 */
using System;

namespace BRASATRA.Plugin
{
    public interface IPluginInstance:IDisposable
    {
        void InjectModel<T>( T model ) where T : class;
        T GetModel<T>() where T : class;

        T GetOperation<T>() where T : class;

        T CreateGui<T>() where T : class;
        T CreateController<T>() where T : class;
    }
}
