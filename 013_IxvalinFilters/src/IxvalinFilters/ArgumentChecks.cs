using System;

namespace IxvalinFilters
{
  /// <summary>
  /// Extensions to check method arguments for nulls
  /// </summary>
  public static class ArgumentChecks
  {
    /// <summary>
    /// checks the parameter argument for null and throws an exception if the argument is null.
    /// </summary>
    /// <param name="argument">
    /// argument to be tested for null.
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// Thrown if argument is null.
    /// </exception>
    public static void ThrowIfNull(object argument)
    {
      if (argument == null)
        throw new ArgumentNullException();
    }

    /// <summary>
    /// checks the parameter argument for null and throws an exception if the argument is null.
    /// </summary>
    /// <param name="argument">
    /// argument to be tested for null.
    /// </param>
    /// <param name="name">
    /// name of the parameter that is to be tested.
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// Thrown if argument is null.
    /// </exception>
    public static void ThrowIfNullNamed(object argument, string name)
    {
      if (argument == null)
        throw new ArgumentNullException(name);
    }
  }
}
