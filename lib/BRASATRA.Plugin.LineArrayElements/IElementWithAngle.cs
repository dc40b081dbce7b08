namespace BRASATRA.Plugin.LineArrayElements
{
    /// <summary>
    /// One element of a sequence a plug-in hands over: its type and the splay angle to the next
    /// element in degrees (the last element's angle is not used).
    /// </summary>
    public interface IElementWithAngle
    {
        string TypeId { get; }
        double AngleToNextElement { get; }
    }
}
