using s4sy;

namespace s4syno
{
    /// <summary>
    /// Stores or removes one item of the library.
    /// </summary>
    internal class ItemCommand : ICommandObject
    {
        public ItemCommand(bool removes)
        {
            Removes = removes;
        }

        public bool Removes { get; }
    }
}
