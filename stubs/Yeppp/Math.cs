// Stands in for Yeppp! 1.0 (Yeppp.Math), a native vector-math library that no registry serves: the
// element-wise exponential, cosine and sine of double arrays that the program calls, in plain loops.
namespace Yeppp
{
    public static class Math
    {
        public static void Exp_V64f_V64f(double[] xArray, int xOffset, double[] yArray, int yOffset, int length)
        {
            for (int i = 0; i < length; i++)
            {
                yArray[yOffset + i] = System.Math.Exp(xArray[xOffset + i]);
            }
        }

        public static void Cos_V64f_V64f(double[] xArray, int xOffset, double[] yArray, int yOffset, int length)
        {
            for (int i = 0; i < length; i++)
            {
                yArray[yOffset + i] = System.Math.Cos(xArray[xOffset + i]);
            }
        }

        public static void Sin_V64f_V64f(double[] xArray, int xOffset, double[] yArray, int yOffset, int length)
        {
            for (int i = 0; i < length; i++)
            {
                yArray[yOffset + i] = System.Math.Sin(xArray[xOffset + i]);
            }
        }
    }
}
