/*
 * Binary tree node holding a ushort key, two child links and a mark flag.
 */
namespace Cryptography.Encoding {
    sealed class Node {
        internal bool isMarked;

        internal ushort key;

        internal Node left;
        internal Node right;

        public Node() {
            this.isMarked = false;
        }
    }
}
