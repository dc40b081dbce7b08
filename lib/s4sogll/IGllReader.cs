namespace s4sogll
{
    /// <summary>
    /// The GLL reader service that the container registers (WindsorAppContainer.RegisterGllServices); nothing resolves it or calls a member on it.
    /// </summary>
    public interface IGllReader
    {
    }
}
