/*
 * Read-only set of integer values, each named Dimension followed by a number and sometimes a
 * letter. The number in a name does not fix the value; each implementation decides what the
 * property returns. Names that differ only by a letter, such as Dimension0 and Dimension0B or
 * Dimension4500A and Dimension4500B, are separate members.
 */
namespace Licensing
{
    internal interface IIntMap
    {
        int Dimension10 { get; }
        int Dimension11 { get; }
        int Dimension100 { get; }
        int Dimension0 { get; }
        int Dimension0B { get; }
        int Dimension9 { get; }
        int Dimension100B { get; }
        int Dimension200 { get; }
        int Dimension400 { get; }
        int Dimension2000 { get; }
        int Dimension2500 { get; }
        int Dimension1000 { get; }
        int Dimension3000 { get; }
        int Dimension3100 { get; }
        int Dimension3500 { get; }
        int Dimension6000 { get; }
        int Dimension4000 { get; }
        int Dimension4500A { get; }
        int Dimension4500B { get; }
        int Dimension5000 { get; }
        int Dimension5500 { get; }
        int Dimension5600 { get; }
        int Dimension10000 { get; }
        int Dimension2250 { get; }
    }
}
