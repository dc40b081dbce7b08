/*
 * Exposes a Name that can be both read and set.
 */
namespace s3
{
    public interface INamed
    {

        string Name
        {
            get;
            set;
        }
    }
}
