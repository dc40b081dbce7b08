namespace Geometry
{
    /// <summary>
    /// The validator service that the container registers as Validation.IValidator (WindsorAppContainer); nothing resolves it or calls a member on it.
    /// </summary>
    public interface IValidator
    {
    }
}
