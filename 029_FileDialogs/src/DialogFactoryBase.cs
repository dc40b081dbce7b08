/*
 * Declares a factory that creates an instance of any requested class type.
 */
namespace FileDialogs
{
    public interface DialogFactoryBase
    {
        T Create<T>() where T : class;
    }
}
