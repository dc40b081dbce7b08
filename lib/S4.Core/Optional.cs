using System.Runtime.CompilerServices;

namespace S4.Core
{
  /// <summary>
  ///   a type which represents an optional value. (nullable)
  /// </summary>
  /// <typeparam name="T0">
  ///   the type which should be represented as an optional value. (nullable)
  /// </typeparam>
  public struct Optional<T0>
  {
    /// <summary>
    /// Invariant: _hasValue is true exactly when _value is not null. The default struct value is
    /// therefore empty.
    /// </summary>
    private readonly T0 _value;
    private readonly bool _hasValue;

    /// <summary>
    ///   Initializes a new instance of the Optional struct.
    /// </summary>
    /// <param name="value">
    ///   The value to encapsulate.
    /// </param>
    public Optional( T0 value )
    {
      // A null argument produces an empty Optional rather than an Optional holding null.
      if ( value != null )
      {
        _value = value;
        _hasValue = true;
        return;
      }
      _value = default(T0);
      _hasValue = false;
    }

    /// <summary>
    ///   Gets the value.
    /// </summary>
    public T0 Value => _value;

    /// <summary>
    ///   Gets a value indicating whether HasValue.
    /// </summary>
    public bool HasValue => _hasValue;

    /// <summary>
    ///   Gets a value indicating whether IsEmpty.
    /// </summary>
    public bool IsEmpty => !HasValue;

    /// <summary>
    ///   Implicitly casts the contained type into an Optional.
    /// </summary>
    /// <param name="value">
    ///   The value to encapsulate.
    /// </param>
    /// <returns>
    ///   The <see cref="Optional{T0}"/>.
    /// </returns>
    public static implicit operator Optional<T0>( T0 value ) => new Optional<T0>( value );

    /// <summary>
    ///   An Optional that holds <paramref name="value"/>.
    /// </summary>
    public static Optional<T0> Some( T0 value ) => new Optional<T0>( value );

    /// <summary>
    ///   An empty Optional.
    /// </summary>
    public static Optional<T0> None() => default( Optional<T0> );
  }
}
