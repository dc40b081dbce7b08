using S4.Core;

namespace s4dtd
{
    /// <summary>
    /// One input that a behaviour of a 2-D view answers to, with its name (002's behaviours pass them
    /// to 020's EditToolBase, which calls them EditMode).
    /// </summary>
    public class ActionButton
    {
        public ActionButton(string name, ActionKind kind)
        {
            Name = name;
            Kind = kind;
        }

        public string Name { get; }

        public ActionKind Kind { get; }

        /// <summary>The id its behaviour's handlers are given with the input.</summary>
        public ObjectId wweb { get; } = new ObjectId();
    }
}
