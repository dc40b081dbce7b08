/*
 * Accepts Vector3 values pushed to it one at a time.
 */
using s3;

namespace s3
{
    public interface IReceiver
    {

        void Receive(Vector3 vector);
    }
}
