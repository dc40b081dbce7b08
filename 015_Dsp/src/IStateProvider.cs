/*
 * Returns a BoundingBox through GetState.
 */
namespace s3
{
    public interface IStateProvider
    {

        BoundingBox GetState();
    }
}
