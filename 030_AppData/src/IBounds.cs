/*
 * Settable Min and Max doubles; the interface sets no ordering between them.
 */
namespace App.Data
{
    public interface IBounds
    {
        double Min { get; set; }
        double Max { get; set; }
    }
}
