using System.Collections;
using System.Collections.Generic;

namespace App.Collections
{
    /// <summary>
    /// Generic bidirectional dictionary collection.
    /// </summary>
    /// <typeparam name="TKey">Type of the keys.</typeparam>
    /// <typeparam name="TValue">Type of the values.</typeparam>
    public class BidirectionalMap<TKey, TValue> :
        IDictionary<TKey, TValue>
    {
        readonly bool isReadOnly;

        /// <summary>
        /// A pair is removed only when both directions agree that this key maps to this value; a
        /// matching key with a different value returns false and changes nothing.
        /// </summary>
        public bool Remove(KeyValuePair<TKey, TValue> pair)
        {
            if (forward.ContainsKey(pair.Key) == false)
            {
                return false;
            }
            else if (reverse.ContainsKey(pair.Value) == false
                || EqualityComparer<TKey>.Default.Equals(reverse[pair.Value], pair.Key) == false)
            {
                return false;
            }
            else
            {
                RemoveByKey(pair.Key);
                return true;
            }
        }

        /// <summary>
        /// Number of entries contained in the bidirectional dictionary.
        /// </summary>
        public int Count => forward.Count;

        /// <summary>
        /// Indicates whether the bidirectional dictionary is readonly or not.
        /// </summary>
        public bool IsReadOnly => isReadOnly;

        /// <summary>
        /// Indicates whether the bidirectional dictionary contains the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>true if the bidirectional dictionary contains a mapping with the specified key; otherwise, false.</returns>
        public bool ContainsKey(TKey key) => forward.ContainsKey(key);

        /// <summary>
        /// Adds a mapping at the specified key and value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void Add(TKey key, TValue value)
        {
            // Both duplicate checks run before either map is written, so a rejected call leaves
            // the collection unchanged.
            if (forward.ContainsKey(key))
            {
                throw new System.ArgumentException("Duplicate key.");
            }

            if (reverse.ContainsKey(value))
            {
                throw new System.ArgumentException("Duplicate value.");
            }

            forward.Add(key, value);
            reverse.Add(value, key);
        }

        /// <summary>
        /// Removes the mapping at the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>true if the mapping is successfully removed; otherwise, false.</returns>
        public bool Remove(TKey key)
        {
            // The value is fetched first because it is needed to find the matching reverse entry.
            if (forward.TryGetValue(key, out TValue value) == false)
            {
                return false;
            }

            forward.Remove(key);
            reverse.Remove(value);

            return true;
        }

        /// <summary>
        /// Gets the value at the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value returned along with a true boolean if the key is found.</param>
        /// <returns>true if key is found; otherwise, false.</returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            // An out parameter must be assigned on every path, including the not-found return.
            value = default(TValue);

            if (forward.ContainsKey(key) == false)
            {
                return false;
            }

            value = forward[key];
            return true;
        }

        /// <summary>
        /// Gets or sets the value at the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The value.</returns>
        public TValue this[TKey key]
        {
            get => forward[key];
            set
            {
                // For an existing key, the old value's reverse entry is dropped before the new one
                // is added. For example, with 1 mapped to "a", setting this[1] = "b" removes "a",
                // stores 1 with "b" and adds "b" back to 1. Re-assigning the same value passes,
                // because it is removed before being re-added.
                if (forward.ContainsKey(key))
                {
                    if (reverse.TryGetValue(value, out TKey owner)
                        && EqualityComparer<TKey>.Default.Equals(owner, key) == false)
                    {
                        throw new System.ArgumentException("Duplicate value.");
                    }
                    reverse.Remove(forward[key]);
                    forward[key] = value;
                    reverse.Add(value, key);
                }
                else
                {
                    // A new key goes through Add, so it gets the duplicate-value check.
                    Add(key, value);
                }
            }
        }

        /// <summary>
        /// Gets a collection containing all the keys of the bidirectional dictionary.
        /// </summary>
        public System.Collections.Generic.ICollection<TKey> Keys => forward.Keys;

        /// <summary>
        /// Gets a collection containing all the values of the bidirectional dictionary.
        /// </summary>
        public System.Collections.Generic.ICollection<TValue> Values => forward.Values;

        /// <summary>
        /// Adds a mapping based on a KeyValuePair.
        /// </summary>
        /// <param name="pair">the KeyValuePair to map.</param>
        public void Add(KeyValuePair<TKey, TValue> pair) => Add(pair.Key, pair.Value);

        /// <summary>
        /// Clears the bidirectional dictionary of all mappings.
        /// </summary>
        public void Clear()
        {
            forward.Clear();
            reverse.Clear();
        }

        /// <summary>
        /// Checks if the bidirectional dictionary contains a specific KeyValuePair.
        /// </summary>
        /// <param name="pair">The KeyValuePair.</param>
        /// <returns>true if the bidirectional dictionary contains an entry with a key and value matching the KeyValuePair; otherwise, false.</returns>
        public bool Contains(KeyValuePair<TKey, TValue> pair)
        {
            // Only the forward map is consulted, since both maps hold the same pairs.
            if (forward.ContainsKey(pair.Key))
                return forward[pair.Key].Equals(pair.Value);
            return false;
        }

        /// <summary>
        /// Copies all the entries in the bidirectional dictionary to an array starting at a specific array index.
        /// </summary>
        /// <param name="array">The destination array.</param>
        /// <param name="arrayIndex">The index in the destination array at which copying should begin.</param>
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => forward.CopyTo(array, arrayIndex);

        /// <summary>
        /// Returns an enumerator that iterates through the bidirectional dictionary.
        /// </summary>
        /// <returns>An enumerator for the bidirectional dictionary.</returns>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => forward.GetEnumerator();

        /// <summary>
        /// The non-generic enumerator delegates to the generic one, so both yield the forward pairs
        /// in the same order.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Indicates whether the bidirectional dictionary contains the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>true if the bidirectional dictionary contains a mapping with the specified value; otherwise, false.</returns>
        public bool ContainsValue(TValue value) => reverse.ContainsKey(value);

        /// <summary>
        /// Get the value belonging to a specific key in the bidirectional dictionary.
        /// </summary>
        /// <param name="key">The key to search for.</param>
        /// <returns>The value belonging to the specified key.</returns>
        public TValue GetValue(TKey key)
        {
            // A missing key throws an ArgumentException naming the key instead of returning a
            // default.
            if (forward.TryGetValue(key, out TValue value) == false)
            {
                throw new System.ArgumentException(string.Format("Unknown key {0}", key), "key");
            }
            return value;
        }

        /// <summary>
        /// Get the key belonging to a specific value in the dictionary.
        /// </summary>
        /// <param name="value">The value to search for.</param>
        /// <returns>The key belonging to the specified value.</returns>
        public TKey GetKey(TValue value)
        {
            // Lookup by value uses the reverse map, so it costs the same as lookup by key.
            if (reverse.TryGetValue(value, out TKey key) == false)
            {
                throw new System.ArgumentException("value");
            }
            return key;
        }

        /// <summary>
        /// Removes a key and its corresponding value from the dictionary.
        /// </summary>
        /// <param name="key">The key to be removed.</param>
        public void RemoveByKey(TKey key) => Remove(key);

        /// <summary>
        /// Removes a value and its corresponding key from the dictionary.
        /// </summary>
        /// <param name="value">The value to be removed.</param>
        public void RemoveByValue(TValue value)
        {
            // Unlike removal by key, an unknown value throws an ArgumentException rather than
            // returning false.
            if (reverse.TryGetValue(value, out TKey key) == false)
            {
                throw new System.ArgumentException(string.Format("Unknown value {0}", value), "value");
            }
            reverse.Remove(value);
            forward.Remove(key);
        }

        /// <summary>
        /// The two maps always hold the same pairs in mirror image, so every method that changes
        /// one must change the other as well; Count, Keys, Values and enumeration read the forward
        /// map only and rely on this.
        /// </summary>
        readonly IDictionary<TKey, TValue> forward = new Dictionary<TKey, TValue>();
        /// <summary>
        /// Values are keys here, so a value may appear at most once across the whole collection.
        /// </summary>
        readonly IDictionary<TValue, TKey> reverse = new Dictionary<TValue, TKey>();
    }
}
