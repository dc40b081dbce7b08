/*
 * Immutable pair of a key and a display text; ToString returns the text, so list controls show it
 * while code reads the key.
 */
namespace Licensing
{
    internal class NamedChoice
    {
        private string _key;
        private string _text;

        public NamedChoice(string key, string text)
        {
            Key = key;
            Text = text;
        }

        public string Key
        {
            get { return _key; }
            private set { _key = value; }
        }

        public string Text
        {
            get { return _text; }
            private set { _text = value; }
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
