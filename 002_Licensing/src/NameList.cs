/*
 * Keeps the constructor's name array by reference, so edits the caller makes to its elements show
 * through Names.
 */
namespace Licensing
{
    internal class NameList
    {
        public NameList(string[] names)
        {
            Names = names;
        }
        private string[] names;
        public string[] Names
        {
            get
            {
                return names;
            }
            private set
            {
                names = value;
            }
        }
    }
}
