namespace FileDialogs
{
    public interface IServiceResolver
    {
        /// <summary>
        /// Looks up a service by its type. Only reference types are allowed.
        /// </summary>
        T Resolve<T>() where T : class;
    }
}
