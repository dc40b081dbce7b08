namespace Geometry
{
    /// <summary>
    /// The validator that the container registers for Validation.IValidator; the interface has no members.
    /// </summary>
    public class Validator : IValidator
    {
    }
}
