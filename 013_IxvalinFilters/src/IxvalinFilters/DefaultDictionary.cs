/*
 * Wraps a Dictionary whose indexer falls back to a default value for missing keys once WithDefault
 * has been called, and throws KeyNotFoundException otherwise. AddEntry throws on a duplicate key.
 */
using System.Collections;
using System.Collections.Generic;

namespace IxvalinFilters
{
  public class DefaultDictionary<T0, T1> : IEnumerable
  {
    private readonly Dictionary<T0, T1> _binding = new Dictionary<T0, T1>();
    private T1 _defaultValue;
    /// <summary>
    /// Set by WithDefault, so a default equal to default(T1), such as null, still counts as set.
    /// </summary>
    private bool _result;

    IEnumerator IEnumerable.GetEnumerator()
    {
      return _binding.GetEnumerator();
    }

    public void AddEntry(T0 key, T1 value)
    {
      _binding.Add(key, value);
    }

    public T1 this[T0 key] {
      get
      {
        T1 result;
        if (_binding.TryGetValue( key, out result ))
          return result;

        if (_result)
          return _defaultValue;
        
        throw new KeyNotFoundException( string.Format( "Unknown key ({0}).", key ) );
      }
    }

    public DefaultDictionary<T0, T1> WithDefault( T1 value )
    {
      _defaultValue = value;
      _result = true;
      return this;
    }
  }
}
