namespace Shared
{
    /// <summary>
    /// Key of one cloneable object in a clone map (LockedCloneable): each instance is its own key, so
    /// two keys are equal only when they are the same instance.
    /// </summary>
    public sealed class CloneKey
    {
    }
}
