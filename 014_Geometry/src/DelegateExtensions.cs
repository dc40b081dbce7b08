using System;
using System.Linq;
using System.Resources;
using System.Collections;
using System.Collections.Generic;

namespace Geometry {
	// @cond
	/// <summary> Helpers to invoke delegates only when they are set.
	/// </summary>
	public static class DelegateExtensions {

		/// <summary> Applies the specified <paramref name="action"/> to the given <paramref name="item"/> and returns the item.
		/// </summary> 
		public static T Apply<T> ( this T item, Action<T> action ) {
			// Throws when action is null, unlike the InvokeIfSet helpers.
			action(item);
			return item;
		}

		/// <summary> Invokes the specified <paramref name="action"/> if given. 
		/// </summary>
		public static void InvokeIfSet<T> ( this Action<T> action, T argument ) {
			if( action != null ) action(argument);
		}

		/// <summary> Invokes the specified <paramref name="action"/> if given. 
		/// </summary>
		public static void InvokeIfSetPair<T1, T2> ( this Action<T1, T2> action, T1 first, T2 second ) {
			if( action != null ) action(first, second);
		}

		/// <summary> Invokes the specified <paramref name="action"/> if given. 
		/// </summary>
		public static void InvokeIfSetNoArgs ( this Action action ) {
			if( action != null ) action();
		}

		/// <summary> Invokes the specified <paramref name="action"/> if given and passes any exception to <paramref name="onError"/>.
		/// </summary>
		public static void InvokeOrReport<T> ( this Action<T> action, T argument, Action<Exception> onError ) {
			// A null action is skipped, but onError must not be null when an exception occurs.
			try {
				action.InvokeIfSet<T>(argument);
			}
			catch( Exception ex ) {
				onError(ex);
			}
		}

		/// <summary> Invokes the specified <paramref name="func"/>; on an exception it is passed to <paramref name="onError"/> and the default value is returned.
		/// </summary>
		public static TResult InvokeOrDefault<T, TResult> ( this Func<T, TResult> func, T argument, Action<Exception> onError ) {
			// func is not checked for null; a null func throws NullReferenceException, which also
			// goes to onError.
			try {
				return func(argument);
			}
			catch( Exception ex ) {
				onError(ex);
				return default(TResult);
			}
		}

		/// <summary> Raises the specified <paramref name="handler"/> if given. 
		/// </summary>
		public static void RaiseEvent<TEventArgs> ( this EventHandler<TEventArgs> handler, object sender, TEventArgs args ) where TEventArgs:EventArgs {
			// Copying to a local is unnecessary here, since the handler is already a parameter and
			// cannot be changed during the call.
			if( handler == null ) return;
			handler(sender, args);
		}
	}

	/// <summary> Methods that accept arguments and do nothing.
	/// </summary>
	public static class Discard {

		public static void Ignore () {
		}

		public static void IgnoreOne<T> ( T first ) {
		}

		public static void IgnoreTwo<T1, T2> ( T1 first, T2 second ) {
		}

		public static void IgnoreThree<T1, T2, T3> ( T1 first, T2 second, T3 third ) {
		}

		public static void IgnoreFour<T1, T2, T3, T4> ( T1 first, T2 second, T3 third, T4 fourth ) {
		}

		public static void IgnoreFive<T1, T2, T3, T4, T5> ( T1 first, T2 second, T3 third, T4 fourth, T5 fifth ) {
		}
	}

	/// <summary> Extensions to pick elements out of sequences by a selected key.
	/// </summary>
	public static class EnumerableExtensions {

		/// <summary> Calls the action for each element of the sequence, in order.
		/// </summary>
		public static void ForEach < TSource > ( this IEnumerable<TSource> source, Action<TSource> action ) {
			foreach (TSource item in source) {
				action(item);
			}
		}

		/// <summary> Returns the minimal element of a given sequence, according to the default comparer of the selected key.
		/// </summary>
		public static TSource MinBy < TSource, TKey > ( this IEnumerable<TSource> source, Func<TSource, TKey> selector ) {
			// On ties the first element found wins, because only a strictly smaller key replaces
			// the current best.
			return MinByWith <TSource, TKey> (source, selector, Comparer<TKey>.Default);
		}

		/// <summary> Returns the maximal element of a given sequence, according to the default comparer of the selected key.
		/// </summary>
		public static TSource MaxBy < TSource, TKey > ( this IEnumerable<TSource> source, Func<TSource, TKey> selector ) {
			return MaxByWith <TSource, TKey> (source, selector, Comparer<TKey>.Default);
		}

		/// <summary> Returns the minimal element of a given sequence, according to the given comparer for the selected key.
		/// </summary>
		public static TSource MinByWith < TSource, TKey > ( this IEnumerable<TSource> source, Func<TSource, TKey> selector, IComparer<TKey> comparer ) {
			CheckArguments <TSource, TKey> (source, selector, comparer);
			return source.ExtremeBy<TSource, TKey>(selector, (x, y) => comparer.Compare(x, y) < 0);
		}

		/// <summary> Returns the maximal element of a given sequence, according to the given comparer for the selected key.
		/// </summary>
		public static TSource MaxByWith < TSource, TKey > ( this IEnumerable<TSource> source, Func<TSource, TKey> selector, IComparer<TKey> comparer ) {
			CheckArguments <TSource, TKey> (source, selector, comparer);
			return source.ExtremeBy<TSource, TKey>(selector, (x, y) => comparer.Compare(x, y) > 0);
		}

		/// <summary> Returns <c>true</c> when each item of the first sequence has the same selected value as the item at the same position of the second sequence. Throws when the second sequence has fewer items than the first.
		/// </summary>
		public static bool SequenceEqualBy<TSource, TKey> ( this IEnumerable<TSource> first, IEnumerable<TSource> second, Func<TSource, TKey> selector ) {
			// Both sequences are enumerated once and in full; extra items in the second sequence
			// are ignored.
			TSource [] firstItems = first.ToArray<TSource>();
			TSource [] items = second.ToArray<TSource>();
			if( items.Length < firstItems.Length )
				throw new ArgumentException("The second list has not enough items to compare.");
			// Throws NullReferenceException when the first sequence yields a null key.
			return !firstItems.ToArray<TSource>().Where<TSource>((item, index) => !selector(item).Equals(selector(items[index]))).Any<TSource>();
		}

		/// <summary> Returns the extremum (minimal or maximal element) of a given sequence, according to the given predicate on the selected keys. 
		/// </summary>
		public static TSource ExtremeBy < TSource, TKey > ( this IEnumerable<TSource> source, Func<TSource, TKey> selector, Func<TKey, TKey, bool> isBetter ) {
			using ( var enumerator = source.GetEnumerator() )
				return FindExtreme <TSource, TKey> (selector, isBetter, enumerator);
		}

		static TSource FindExtreme < TSource, TKey > ( Func<TSource, TKey> selector, Func<TKey, TKey, bool> isBetter, IEnumerator<TSource> enumerator ) {
			// An empty sequence throws instead of returning a default value.
			if( !enumerator.MoveNext() )
				throw new ArgumentException("Sequence was empty");
			var best = enumerator.Current;
			var bestKey = selector(best);
			while( enumerator.MoveNext() ) {
				var item = enumerator.Current;
				var key = selector(item);
				if( isBetter(key, bestKey) ) {
					best = item;
					bestKey = key;
				}
			}
			return best;
		}

		static void CheckArguments < TSource, TKey > ( IEnumerable<TSource> source, Func<TSource, TKey> selector, IComparer<TKey> comparer ) {
			ArgumentGuard.ThrowIfNullNamed(source, "source");
			ArgumentGuard.ThrowIfNullNamed(selector, "selector");
			ArgumentGuard.ThrowIfNullNamed(comparer, "comparer");
		}
	}
	// @endcond
}
