using System;
using System.Linq;

namespace IxvalinFilters
{
  /// <summary>
  ///   Polyfills for .net framework.
  /// </summary>
  public static class EnumHelper
  {
    /// <summary>
    ///   Parses enum members.
    /// </summary>
    /// <typeparam name="TEnum">
    ///   Enum type.
    /// </typeparam>
    /// <param name="input">
    ///   Input text.
    /// </param>
    /// <exception cref="ArgumentException">
    ///   Invalid enum format.
    /// </exception>
    /// <returns>
    ///   Enum from input.
    /// </returns>
    public static TEnum ParseEnum<TEnum>(string input) where TEnum : struct
    {
      // Matching ignores case. Enum.TryParse also accepts numeric text, even numbers that name no
      // member.
      if (!Enum.TryParse(input, true, out TEnum result))
        throw new ArgumentException(string.Format("'{0}' is not a valid option. Please use one of {1}", input,
          Enum.GetNames(typeof (TEnum)).Aggregate((o1, o2) => string.Format("{0},{1}", o1, o2))));
      return result;
    }
  }
}
