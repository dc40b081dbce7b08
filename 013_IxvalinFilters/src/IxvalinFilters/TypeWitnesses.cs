/*
 * Generic methods that take zero to five values of any type and do nothing with them, so a call
 * compiles for any argument types and has no effect.
 */
namespace IxvalinFilters
{
  /// <summary>
  ///   Methods without effect that accept values of any type.
  /// </summary>
  public static class TypeWitnesses
  {
    public static void Witness0()
    {
    }

    /// <summary>
    /// Type arguments are inferred from the values passed, so calls need not name types.
    /// </summary>
    public static void Witness1<T>(T value)
    {
    }

    public static void Witness2<T1, T2>(T1 value1, T2 value2)
    {
    }

    public static void Witness3<T1, T2, T3>(T1 value1, T2 value2, T3 value3)
    {
    }

    public static void Witness4<T1, T2, T3, T4>(T1 value1, T2 value2, T3 value3, T4 value4)
    {
    }

    public static void Witness5<T1, T2, T3, T4, T5>(T1 value1, T2 value2, T3 value3, T4 value4, T5 value5)
    {
    }
  }
}
