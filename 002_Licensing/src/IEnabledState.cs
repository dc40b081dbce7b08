/*
 * Read-write flag for whether the colour legend is open.
 */
namespace Licensing
{
    internal interface IEnabledState
    {
        bool ColorLegendOpen { get; set; }
    }
}
