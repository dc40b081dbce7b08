// Stands in for Yeppp! 1.0 (Yeppp.Core), a native vector-math library that no registry serves: the in-place
// element-wise operations on double arrays that the program calls, done in plain loops.
namespace Yeppp
{
    public static class Core
    {
        /// <summary>
        /// x[i] *= y for length elements from xOffset.
        /// </summary>
        public static void Multiply_IV64fS64f_IV64f(double[] xArray, int xOffset, double y, int length)
        {
            for (int i = 0; i < length; i++)
            {
                xArray[xOffset + i] *= y;
            }
        }

        /// <summary>
        /// x[i] *= y[i] for length elements.
        /// </summary>
        public static void Multiply_IV64fV64f_IV64f(double[] xArray, int xOffset, double[] yArray, int yOffset, int length)
        {
            for (int i = 0; i < length; i++)
            {
                xArray[xOffset + i] *= yArray[yOffset + i];
            }
        }

        /// <summary>
        /// x[i] += y[i] for length elements.
        /// </summary>
        public static void Add_IV64fV64f_IV64f(double[] xArray, int xOffset, double[] yArray, int yOffset, int length)
        {
            for (int i = 0; i < length; i++)
            {
                xArray[xOffset + i] += yArray[yOffset + i];
            }
        }
    }
}
