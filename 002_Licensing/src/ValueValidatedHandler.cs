namespace Licensing
{
    /// <summary>
    /// Delegate that passes a validity flag and a message string.
    /// </summary>
    internal delegate void ValueValidatedHandler(bool isValid, string message);
}
