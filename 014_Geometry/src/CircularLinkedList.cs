namespace Geometry
{
	/// <summary>
	/// The GLUtessellator codebase assumed the libc. Their own implementation is - incorrectly - using a doubly linked list as a "dictionary".
	/// Quote: "Note that this is really a sorted list, but it is
	/// treated as a dictionary."
	/// As this is not correct, this implementation was developed to mimic the dictionary aspect and usage within
	/// the GLUtessellator codebase.
	/// </summary>
	internal class CircularLinkedList<TValue> where TValue : class
	{
		public delegate bool NodeMatcher(TValue left, TValue right);

		private readonly NodeMatcher matcher;
		/// <summary>
		/// A sentinel with a null value closes the ring, so stored values must never be null.
		/// </summary>
		private readonly Node head;

		public CircularLinkedList(NodeMatcher nodeMatcher)
		{
			matcher = nodeMatcher;
			this.head = new Node {value = null};
			this.head.previous = this.head.next = this.head;
		}

		public Node Add(TValue value) => this.InsertAfter(head, value);

		/// <summary>
		/// Walks backward from node until it reaches the sentinel or a value where
		/// matcher(existing, value) holds, then inserts after that node. Reaching the sentinel
		/// always ends the walk.
		/// </summary>
		public Node InsertAfter(Node node, TValue value)
		{
			do
			{
				node = node.previous;
				var current = node.value;

				if (current == null || matcher(current, value))
				{
					var newNode = new Node {value = value};

					newNode.next = node.next;
					node.next.previous = newNode;

					newNode.previous = node;
					node.next = newNode;

					return newNode;
				}
			} while (true);
		}

		/// <summary>
		/// matcher receives the searched value first. When nothing matches, the sentinel is
		/// returned, and its Value is null.
		/// </summary>
		public Node Find(TValue value)
		{
			Node node;
			for (node = head.next; node.value != null; node = node.next)
				if (matcher(value, node.value)) break;

			return node;
		}

		public Node First() => head.next;

		/// <summary>
		/// The removed node keeps its own links, and the sentinel must never be removed.
		/// </summary>
		public void Remove(Node node)
		{
			node.next.previous = node.previous;
			node.previous.next = node.next;
		}

		// Node
		public class Node
		{
			internal TValue value;
			internal Node previous;
			internal Node next;

			/// <summary>
			/// Current node's value.
			/// </summary>
			public TValue Value => this.value;

			/// <summary>
			/// Predecessor node.
			/// </summary>
			public Node Previous => this.previous;

			/// <summary>
			/// Successor node.
			/// </summary>
			public Node Next => this.next;
		}
	}
}
