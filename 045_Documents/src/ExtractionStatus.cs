/*
 * Five named states: pending, running, done, failed and skipped.
 */
namespace Documents
{
    public enum ExtractionStatus
    {
        Pending,
        Running,
        Done,
        Failed,
        Skipped,
    }
}
