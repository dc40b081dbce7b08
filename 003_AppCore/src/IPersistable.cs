using TELVETIX.SB.Base;
namespace Persistence2
{
    /// <summary>
    /// An object that loads its values from a store under a name and saves them there again.
    /// </summary>
    public interface IPersistable
    {
        void Load(IValueStore store, string name);
        void Save(IValueStore store, string name);
    }
}
