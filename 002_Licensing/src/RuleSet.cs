namespace Licensing
{
    /// <summary>
    /// The updates of an item's entries, in the order they are applied.
    /// </summary>
    internal interface RuleSet : System.Collections.Generic.IEnumerable<IAttributeSource>
    {
    }
}
