using TELVETIX.SB.Base;
namespace AppCore
{
    /// <summary>
    /// Attaches a handler to a named entry in a store and detaches it again.
    /// </summary>
    public interface IStoreHandler
    {
        void Bind(IValueStore store, string name);
        void Unbind(IValueStore store, string name);
    }
}
