/*
 * Declares GetObject, whose result is typed only as object.
 */
namespace s3
{
    public interface IObjectProvider
    {

        object GetObject();
    }
}
