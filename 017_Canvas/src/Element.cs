/*
 * Models a named tree whose nodes carry string key/value metadata, plus a fluent builder that
 * assembles one node at a time. NodeBuilder gathers a name, metadata entries and children in its
 * own mutable fields. Build then takes a snapshot: the child list becomes an array and Node's
 * constructor copies the metadata, so the builder can keep changing or be reused without altering
 * nodes already built. The parameterless Node constructor gives a leaf with no children and no
 * metadata.
 */
using System.Collections.Generic;

namespace Canvas
{
    public interface INode
    {
        string Name { get; }
        IReadOnlyDictionary<string, string> Metadata { get; }
        System.Collections.Generic.IEnumerable<INode> Children { get; }
    }
    public class Node : INode
    {
        private readonly string name;
        private readonly IEnumerable<INode> children;
        private readonly System.Collections.Generic.IReadOnlyDictionary<string, string> metadata;
        /// <summary>
        /// Metadata is copied into a new dictionary, so later edits to the caller's dictionary do
        /// not reach the node, and a null dictionary makes the Dictionary constructor throw.
        /// Children are stored by reference, so a mutable sequence passed here stays live.
        /// </summary>
        public Node(string name, IDictionary<string, string> metadata, IEnumerable<INode> children)
        {
            this.name = name;
            this.metadata = new Dictionary<string, string>(metadata);
            this.children = children;
        }
        /// <summary>
        /// Defaults to an empty name. It gives an empty child array and empty metadata, so neither
        /// property returns null for nodes made this way.
        /// </summary>
        public Node(string name = "")
        {
            this.name = name;
            this.children = new INode[0];
            this.metadata = new Dictionary<string, string>();
        }
        public string Name
        {
            get
            {
                return this.name;
            }
        }
        public IEnumerable<INode> Children
        {
            get
            {
                return this.children;
            }
        }
        public System.Collections.Generic.IReadOnlyDictionary<string, string> Metadata
        {
            get
            {
                return this.metadata;
            }
        }
    }
    public class NodeBuilder
    {
        public NodeBuilder WithName(string name)
        {
            nodeName = name;
            return this;
        }
        public NodeBuilder AddChild(INode child)
        {
            children.Add(child);
            return this;
        }
        public NodeBuilder AddChildren(IEnumerable<INode> items)
        {
            children.AddRange(items);
            return this;
        }
        public NodeBuilder SetMetadata(
            string key,
            string value
        )
        {
            // Indexer assignment overwrites an existing key instead of throwing, so for a repeated
            // key the last value set wins.
            metadata[key] = value;
            return this;
        }
        /// <summary>
        /// Metadata and the children list are copied into the node, so children added after Build
        /// do not appear in nodes already built.
        /// </summary>
        public INode Build()
        {
            return new Node(nodeName, metadata, children.ToArray());
        }
        private readonly List<INode> children = new List<INode>();
        private readonly IDictionary<string, string> metadata = new Dictionary<string, string>();
        /// <summary>
        /// Starts as the same default the parameterless Node constructor uses, so Build works
        /// without any call to WithName.
        /// </summary>
        private string nodeName = "";
    }
}
