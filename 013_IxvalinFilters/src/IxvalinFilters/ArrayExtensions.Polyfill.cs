using System;
using System.Collections.Generic;
using System.Linq;

namespace IxvalinFilters
{
  /// <summary>
  ///   Extensions to sequences.
  /// </summary>
  public static class EnumerableExtensions
  {
    /// <summary>
    ///     Greates the most biggest item in the sequence.
    /// </summary>
    /// <typeparam name="TSource">
    ///     Source object type.
    /// </typeparam>
    /// <param name="source">
    ///     Source sequence.
    /// </param>
    /// <param name="selector">
    ///     Property to order by.
    /// </param>
    /// <exception cref="ArgumentException">
    ///     Sequence empty.
    /// </exception>
    /// <returns>
    ///     The biggest of source object.
    /// </returns>
    public static TSource MaxBy<TSource, TDest>(this IEnumerable<TSource> source, Func<TSource, TDest> selector)
    {
      // Comparer<TDest>.Default needs TDest to be comparable. Otherwise comparing throws
      // InvalidOperationException.
      return source.MaxByWith(selector, Comparer<TDest>.Default);
    }

    /// <summary>
    ///   Gets the smallest item in the sequence.
    /// </summary>
    /// <typeparam name="TSource">
    ///   Source object type.
    /// </typeparam>
    /// <param name="source">
    ///   Source sequence.
    /// </param>
    /// <param name="selector">
    ///   Property to order by.
    /// </param>
    /// <exception cref="ArgumentException">
    ///   Sequence empty.
    /// </exception>
    /// <returns>
    ///   The source object with the minimum property.
    /// </returns>
    public static TSource MinBy<TSource, TDest>(this IEnumerable<TSource> source, Func<TSource, TDest> selector)
    {
      return source.MinByWith(selector, Comparer<TDest>.Default);
    }

    /// <summary>
    ///   Gets the biggest item in the sequence.
    /// </summary>
    /// <typeparam name="TSource">
    ///   Source object type.
    /// </typeparam>
    /// <param name="source">
    ///   Source sequence.
    /// </param>
    /// <param name="selector">
    ///   Selector method for comparing.
    /// </param>
    /// <param name="comparer">
    ///   Method for comparing.
    /// </param>
    /// <exception cref="ArgumentException">
    ///   Sequence empty.
    /// </exception>
    /// <returns>
    ///   The source object with the extremum for a given property.
    /// </returns>
    public static TSource MaxByWith<TSource, TDest>(this IEnumerable<TSource> source, Func<TSource, TDest> selector,
      IComparer<TDest> comparer)
    {
      MaxMinCheck<TSource, TDest>(source, selector, comparer);

      // A strict greater-than keeps the first of several equal maxima. For example, keys 3, 5, 5
      // return the first item with key 5.
      return FindBestBy(source, selector, (i1, i2) => comparer.Compare(i1, i2) > 0);
    }

    /// <summary>
    ///   Gets the smallest item in the sequence.
    /// </summary>
    /// <typeparam name="TSource">
    ///   Source object type.
    /// </typeparam>
    /// <param name="source">
    ///   Source sequence.
    /// </param>
    /// <param name="selector">
    ///   Selector method for comparing.
    /// </param>
    /// <param name="comparer">
    ///   Method for comparing.
    /// </param>
    /// <exception cref="ArgumentException">
    ///   Sequence empty.
    /// </exception>
    /// <returns>
    ///   The source object with the extremum for a given property.
    /// </returns>
    public static TSource MinByWith<TSource, TDest>(this IEnumerable<TSource> source, Func<TSource, TDest> selector,
      IComparer<TDest> comparer)
    {
      MaxMinCheck<TSource, TDest>(source, selector, comparer);

      // A strict less-than likewise keeps the first of several equal minima.
      return FindBestBy(source, selector, (i1, i2) => comparer.Compare(i1, i2) < 0);
    }

    /// <summary>
    ///   Compares two lists item by item
    /// </summary>
    /// <typeparam name="TSource">
    ///   Source object type.
    /// </typeparam>
    /// <typeparam name="TComparer">
    ///   Property to compare for.
    /// </typeparam>
    /// <param name="source1">
    ///   Sequence 1.
    /// </param>
    /// <param name="source2">
    ///   Sequence 2.
    /// </param>
    /// <param name="selector">
    ///   Selector method for comparing.
    /// </param>
    /// <exception cref="ArgumentException">
    ///   Sequence 2 is smaller than sequence 1.
    /// </exception>
    /// <returns>
    ///   Indicates whether sequence 1 and 2 are equal.
    /// </returns>
    public static bool SequenceEqualBy<TSource, TComparer>(this IEnumerable<TSource> source1,
      IEnumerable<TSource> source2, Func<TSource, TComparer> selector)
    {
      // Both sequences are materialized, so each source is enumerated exactly once.
      var sArray = source1.ToArray();
      var sArray2 = source2.ToArray();

      // A longer second sequence is allowed: only its first sArray.Length items are compared. For
      // example, [1, 2] against [1, 2, 3] gives true.
      if (sArray2.Length < sArray.Length)
        throw new ArgumentException( "The second list has not enough items to compare.");

      // Equals is called on the selected value, so a null selector result for an item of source1
      // throws NullReferenceException.
      return !sArray.ToArray()
        .Where( ( s, index ) => !selector( s ).Equals( selector( sArray2[ index ] ) ) )
        .Any();
    }

    /// <summary>
    ///   Extends an extremum.
    /// </summary>
    /// <typeparam name="TSource">
    ///   Source object type.
    /// </typeparam>
    /// <param name="source">
    ///   Source sequence.
    /// </param>
    /// <param name="selector">
    ///   Selector method for comparing.
    /// </param>
    /// <param name="comparer">
    ///   Method for comparing.
    /// </param>
    /// <exception cref="ArgumentException">
    ///   Sequence empty.
    /// </exception>
    /// <returns>
    ///   The extremum of the sequence.
    /// </returns>
    public static TSource FindBestBy<TSource, TDest>(this IEnumerable<TSource> source, Func<TSource, TDest> selector,
      Func<TDest, TDest, bool> comparer)
    {
      using (IEnumerator<TSource> iterator = source.GetEnumerator())
      {
        return TryIterator(selector, comparer, iterator);
      }
    }

    /// <summary>
    /// The selector runs exactly once per item. An empty sequence throws ArgumentException rather
    /// than returning a default value.
    /// </summary>
    private static TSource TryIterator<TSource, TDest>(Func<TSource, TDest> selector, Func<TDest, TDest, bool> comparer,
      IEnumerator<TSource> iterator)
    {
      if (!iterator.MoveNext())
        throw new ArgumentException("Sequence was empty");
      
      TSource extreme = iterator.Current;

      TDest extremeProp = selector(extreme);

      while (iterator.MoveNext())
      {
        TSource candidate = iterator.Current;
        TDest candidateProp = selector(candidate);
        if (!comparer(candidateProp, extremeProp)) continue;
        extreme = candidate;
        extremeProp = candidateProp;
      }

      return extreme;
    }

    private static void MaxMinCheck<TSource, TDest>(IEnumerable<TSource> source, Func<TSource, TDest> selector,
      IComparer<TDest> comparer)
    {
      ArgumentChecks.ThrowIfNullNamed(source, "source");
      ArgumentChecks.ThrowIfNullNamed(selector, "selector");
      ArgumentChecks.ThrowIfNullNamed(comparer, "comparer");
    }
  }
}
