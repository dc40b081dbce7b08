/*
 * Immutable key and value pair; the constructor stores whatever it receives, including null.
 */
namespace FileBundles
{
    public class ItemFlag
    {
        private readonly string pKey;
        private readonly string pValue;

        public ItemFlag(string key, string value)
        {
            pKey = key;
            pValue = value;
        }

        public string Key { get { return pKey; } }
        public string Value { get { return pValue; } }
    }
}
