/*
 * Two parsing modes, Strict and Lenient, valued 0 and 1.
 */
namespace s3
{
    public enum ParseMode
    {
        Strict,

        Lenient
    }
}
