/*
 * Public enum of three priority levels, numbered zero through two.
 */
namespace Geometry
{
    public enum PriorityLevel
    {
        First = 0,
        Second = 1,
        Third = 2,
    }
}
