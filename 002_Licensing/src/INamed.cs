/*
 * Read-write text property.
 */
namespace Licensing
{
    public interface INamed
    {
        string Text { get; set; }
    }
}
