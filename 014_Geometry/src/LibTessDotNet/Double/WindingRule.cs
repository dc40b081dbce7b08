namespace LibTessDotNet.Double
{
    /// <summary>
    /// Specifies which areas are to be considered inside the input polygon. Default is <see cref="NonZero"/>.
    /// <para>
    /// <![CDATA[
    /// Example (X is inside, O is outside;  () [] denotes separate contours):
    /// EvenOdd:  OOOXXXOOO(OOOXXXOOO)
    /// NonZero:  OOOXXXOOO(XXXXXXXXX)
    /// Positive: OOOXXXOOO([OOOXXX][$])
    /// Negative: OOOOOOOOO((XXXXXX)XXX)
    /// AbsGeqTwo:OOOXXXOOO(OOXXXXXOO) 
    /// ]]>
    /// </para>
    /// </summary>
    public enum WindingRule
    {
        /// <summary>
        /// The numeric values are fixed explicitly, so reordering members or inserting new ones
        /// does not change any stored or exchanged integer codes.
        /// </summary>
        EvenOdd = 0,
        NonZero = 1,
        Positive = 2,
        Negative = 3,
        AbsGeqTwo = 4,
    }
}
