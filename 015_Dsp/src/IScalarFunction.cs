/*
 * Maps one double to another through Evaluate.
 */
namespace s3
{
    public interface IScalarFunction
    {

        double Evaluate(double value);
    }
}
