/*
 * Holds two Node references together; the constructor leaves both null.
 */
namespace Cryptography.Encoding {
    sealed class NodePair {
        internal Node first, second;

        public NodePair() { }
    }
}
