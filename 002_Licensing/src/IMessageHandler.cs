/*
 * Releases one image shape.
 */
namespace Licensing
{
    internal interface IMessageHandler
    {
        void Release(s4dtd.ImageShape shape);
    }
}
