using System;
using System.Collections;
using System.Collections.Generic;

namespace IxvalinFilters
{
  /// <summary>
  ///   An implementation of a <see cref="IDictionary{TKey,TValue}"/> which also offers bidirectional lookup by value.
  /// </summary>
  public class BiDictionary<T0, T1> : IDictionary<T0, T1>
  {
    private readonly IDictionary<T0, T1> _firstToSecond = new Dictionary<T0, T1>();

    /// <summary>
    /// This reverse map keeps the mapping one-to-one. Every mutation must update both maps, or
    /// GetKey and ContainsValue go out of step.
    /// </summary>
    private readonly IDictionary<T1, T0> _secondToFirst = new Dictionary<T1, T0>();

    /// <inheritdoc/>
    public bool Remove(KeyValuePair<T0, T1> item)
    {
      // The key and the value are checked as a pair. A pair whose key and value
      // both exist but belong to different entries removes nothing.
      if ( !_firstToSecond.ContainsKey( item.Key ) )
        return false;

      if ( !EqualityComparer<T1>.Default.Equals( _firstToSecond[ item.Key ], item.Value ) )
        return false;

      Remove( item.Key );
      return true;
    }

    /// <inheritdoc/>
    public int Count
    {
      get { return _firstToSecond.Count; }
    }

    /// <inheritdoc/>
    public bool IsReadOnly
    {
      get { return false; }
    }

    /// <inheritdoc/>
    public bool ContainsKey( T0 key ) => _firstToSecond.ContainsKey( key );

    /// <inheritdoc/>
    public void Add( T0 key, T1 value )
    {
      // Both checks run before either insert, so a rejected Add leaves both maps unchanged.
      if ( _firstToSecond.ContainsKey( key ) ) 
        throw new ArgumentException( "Duplicate key." );
      
      if ( _secondToFirst.ContainsKey( value ) )
        throw new ArgumentException( "Duplicate value." );

      _firstToSecond.Add( key, value );
      _secondToFirst.Add( value, key );
    }

    /// <inheritdoc/>
    public bool Remove( T0 key )
    {
      if ( !_firstToSecond.TryGetValue( key, out T1 value ) )
        return false;

      _firstToSecond.Remove( key );
      _secondToFirst.Remove( value );

      return true;
    }

    /// <inheritdoc/>
    public bool TryGetValue(T0 key, out T1 value )
    {
      value = default(T1);

      if ( !_firstToSecond.ContainsKey( key ) )
        return false;

      value = _firstToSecond[ key ];
      return true;
    }

    /// <inheritdoc/>
    public T1 this[ T0 key ]
    {
      get { return _firstToSecond[ key ]; }
      set
      {
        if ( _firstToSecond.ContainsKey( key ) )
        {
          // Setting a key to a value held by another key throws before either map is changed.
          if ( _secondToFirst.ContainsKey( value ) && !EqualityComparer<T1>.Default.Equals( _firstToSecond[ key ], value ) )
            throw new ArgumentException( "Duplicate value." );
          _secondToFirst.Remove( _firstToSecond[ key ] );
          _firstToSecond[ key ] = value;                        
          _secondToFirst.Add( value, key );
        }
        else
          Add( key, value );
      }
    }

    /// <inheritdoc/>
    public ICollection<T0> Keys
    {
      get { return _firstToSecond.Keys; }
    }

    /// <inheritdoc/>
    public ICollection<T1> Values
    {
      // The values come from the forward map, so their order matches Keys.
      get { return _firstToSecond.Values; }
    }

    /// <inheritdoc/>
    public void Add(KeyValuePair<T0, T1> item )
    {
      Add( item.Key, item.Value );
    }

    /// <inheritdoc/>
    public void Clear()
    {
      _firstToSecond.Clear();
      _secondToFirst.Clear();
    }

    /// <inheritdoc/>
    public void CopyTo(KeyValuePair<T0, T1>[] array, int arrayIndex)
    {
      _firstToSecond.CopyTo(array, arrayIndex);
    }

    /// <inheritdoc/>
    public IEnumerator<KeyValuePair<T0, T1>> GetEnumerator()
    {
      return _firstToSecond.GetEnumerator();
    }

    /// <inheritdoc/>
    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    /// Determines whether the <see cref="BiDictionary{T0,T1}"/> contains a specific value.
    /// </summary>
    public bool ContainsValue(T1 value) => _secondToFirst.ContainsKey(value);

    /// <summary>
    /// Gets the value from the dictionary.
    /// </summary>
    /// <param name="key">The key to lookup.</param>
    public T1 GetValue(T0 key)
    {
      if (!_firstToSecond.TryGetValue(key, out T1 value)) throw new ArgumentException("key");

      return value;
    }

    /// <summary>
    /// Gets the key from the dictionary.
    /// </summary>
    /// <param name="value">The value to lookup.</param>
    public T0 GetKey(T1 value)
    {
      if (!_secondToFirst.TryGetValue(value, out T0 key)) throw new ArgumentException("value");

      return key;
    }

    /// <summary>
    /// Removes by an equivalent key.
    /// </summary>
    /// <param name="key">The key to find the entry to remove.</param>
    public void RemoveKey(T0 key)
    {
      Remove(key);
    }

    /// <summary>
    /// Removes by an equivalent value.
    /// </summary>
    /// <param name="value">The value to find the entry to remove.</param>
    public void RemoveValue(T1 value)
    {
      // An unknown value throws here, unlike Remove(T0), which returns false.
      if ( !_secondToFirst.TryGetValue( value, out T0 key ) ) throw new ArgumentException( "value" );
      
      _secondToFirst.Remove(value);

      _firstToSecond.Remove(key);
    }
  }
}
