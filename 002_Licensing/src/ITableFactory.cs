/*
 * Creates a report table with the given row and column counts.
 */
namespace Licensing
{
    internal interface ITableFactory
    {
        Licensing.ITableReport CreateTable(int rows, int columns);
    }
}
