/*
 * Three resolution levels, Coarse, Medium and Fine, valued 0 to 2.
 */
namespace s3
{
    public enum Resolution
    {
        Coarse,

        Medium,

        Fine
    }
}
