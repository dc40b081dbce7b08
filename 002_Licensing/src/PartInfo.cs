/*
 * Value type holding a name, a description and a part count.
 */
namespace Licensing
{
    internal struct PartInfo
    {
        public string Name;
        public string Description;
        public int PartCount;
    }
}
