using System;
using System.Resources;
using System.Collections;
using System.Collections.Generic;

namespace Geometry {
	// @cond
	/// <summary> A bidirectional dictionary, able to get a <c>value</c> out of a <c>key</c> and backwards. All normal Dictionary methods are applied and have been extended by the reverse functionality to also determine the <c>key</c> out of a <c>value</c>.
	///
	/// Caution: It is very easy to mix up the Keys and the Values, since there is no distinction in usage between them. The type parameters <c>TKey</c> and <c>TValue</c> should help to prevent such errors.
	/// </summary>
	public class BiDictionary<TKey, TValue>: IDictionary<TKey, TValue> {
		/// <summary>
		/// Both maps must always hold the same pairs in mirror image, so values must be unique just
		/// like keys.
		/// </summary>
		readonly IDictionary<TKey, TValue> forward = new Dictionary<TKey, TValue>();
		readonly IDictionary<TValue, TKey> reverse = new Dictionary<TValue, TKey>();

		/// <summary>
		/// Only removes the entry when item.Key is stored with exactly item.Value. The
		/// entry stored under item.Key is removed.
		/// </summary>
		public bool Remove(KeyValuePair<TKey, TValue> item) {
			TValue stored;
			if (!this.forward.TryGetValue(item.Key, out stored))
				return false;
			if (!EqualityComparer<TValue>.Default.Equals(stored, item.Value))
				return false;
			Remove(item.Key);
			return true;
		}

		public int Count {
			get {
				return this.forward.Count;
			}
		}

		public bool IsReadOnly {
			get {
				return false;
			}
		}

		public bool ContainsKey(TKey key) {
			return this.forward.ContainsKey(key);
		}

		/// <summary>
		/// Both maps are checked before either is changed, so a duplicate leaves the dictionary
		/// unchanged.
		/// </summary>
		public void Add(TKey key, TValue value) {
			if (this.forward.ContainsKey(key))
				throw new ArgumentException("Duplicate key.");
			if (this.reverse.ContainsKey(value))
				throw new ArgumentException("Duplicate value.");
			this.forward.Add(key, value);
			this.reverse.Add(value, key);
		}

		public bool Remove(TKey key) {
			TValue value;
			if (!this.forward.TryGetValue(key, out value))
				return false;
			this.forward.Remove(key);
			this.reverse.Remove(value);
			return true;
		}

		public bool TryGetValue(TKey key, out TValue value) {
			if (!this.forward.ContainsKey(key)) {
				value = default(TValue);
				return false;
			} else {
				value = this.forward[key];
				return true;
			}
		}

		public TValue this[TKey key] {
			get {
				return this.forward[key];
			}
			set
			{
				// Replaces the value stored under an existing key. If the new value already
				// belongs to another key, an exception is thrown before either map is
				// changed.
				if (this.forward.ContainsKey(key)) {
					TKey owner;
					if (this.reverse.TryGetValue(value, out owner) && !EqualityComparer<TKey>.Default.Equals(owner, key))
						throw new ArgumentException("Duplicate value.");
					reverse.Remove(this.forward[key]);
					this.forward[key] = value;
					this.reverse.Add(value, key);
				} else
					Add(key, value);
			}
		}

		public ICollection<TKey> Keys {
			get {
				return this.forward.Keys;
			}
		}

		public ICollection<TValue> Values {
			get {
				return this.forward.Values;
			}
		}

		public void Add(KeyValuePair<TKey, TValue> item) {
			Add(item.Key, item.Value);
		}

		public bool Contains(KeyValuePair<TKey, TValue> item) {
			return this.forward.Contains(item);
		}

		public void Clear() {
			this.forward.Clear();
			this.reverse.Clear();
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) {
			this.forward.CopyTo(array, arrayIndex);
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
			return this.forward.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		/// <summary> Returns whether the given value is stored.
		/// </summary>
		public bool ContainsValue(TValue value) {
			return this.reverse.ContainsKey(value);
		}

		/// <summary> Returns the value stored under the given key; throws when the key is unknown.
		/// </summary>
		public TValue GetValue(TKey key) {
			TValue value;
			if (!this.forward.TryGetValue(key, out value))
				throw new ArgumentException("key");
			return value;
		}

		/// <summary> Returns the key under which the given value is stored; throws when the value is unknown.
		/// </summary>
		public TKey GetKey(TValue value) {
			TKey key;
			if (!this.reverse.TryGetValue(value, out key))
				throw new ArgumentException("value");
			return key;
		}

		/// <summary> Removes the entry with the given key.
		/// </summary>
		public void RemoveKey(TKey key) => this.Remove(key);

		/// <summary> Removes the entry with the given value; throws when the value is unknown.
		/// </summary>
		public void RemoveValue(TValue value) {
			// Removes from both maps so the forward and reverse maps stay in step.
			TKey key;
			if (!this.reverse.TryGetValue(value, out key))
				throw new ArgumentException("value");
			this.reverse.Remove(value);
			this.forward.Remove(key);
		}
	}
	// @endcond
}
