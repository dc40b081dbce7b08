/*
 * A two-valued state, where Inactive is the zero default.
 */
namespace DspConfiguration
{
    public enum ActivationState
    {
        Inactive,
        Active
    }
}
