/*
 * Five int-backed states; None is zero, so default(Phase) is None.
 */
namespace App.Data
{
    public enum Phase : int
    {
        None = 0,
        Starting = 1,
        Running = 2,
        Stopping = 3,
        Finished = 4,
    }
}
