namespace s4sisigui
{
    /// <summary>
    /// The sound source editor service that the container registers (WindsorAppContainer); nothing resolves it or calls a member on it.
    /// </summary>
    public interface ISourceEditor
    {
    }
}
