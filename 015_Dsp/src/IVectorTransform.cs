/*
 * Maps one array of doubles to another through Transform.
 */
namespace s3
{
    public interface IVectorTransform
    {

        double[] Transform(double[] values);
    }
}
