/*
 * Status levels for a result: success, info, warning, error, and in progress.
 */
namespace BRASATRA.Focus.DerivedModel
{
    public enum Severity
    {
        Success = 0,
        Info = 1,
        Warning = 2,
        Error = 3,
        InProgress = 4
    }
}
