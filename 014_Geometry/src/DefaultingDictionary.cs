using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq.Expressions;
using System.Numerics;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Geometry {
	/// <summary> A light dictionary, which is able to return a default value, when a value is requested which is unknown.
	/// </summary>
	public class DefaultingDictionary<TKey, TValue> : IEnumerable {

		/// <summary> Adds the <c>value</c> to the store.
		/// </summary>
		public void AddEntry(TKey key, TValue value) => this.values.Add(key, value);

		/// <summary> Sets the default <c>value</c> which is returned when unknown keys are queried.
		/// </summary>
		/// <returns>This instance.</returns>
		public DefaultingDictionary<TKey, TValue> WithDefault(TValue value) {
			this.defaultValue = value;
			this.hasDefault = true;
			return this;
		}

		readonly Dictionary<TKey, TValue> values = new Dictionary<TKey, TValue>();
		TValue defaultValue;
		bool hasDefault;

		IEnumerator IEnumerable.GetEnumerator() {
			return this.values.GetEnumerator();
		}

		/// <summary> Returns the <c>value</c> that is connected to this <c>key</c>. The default value is returned when an unknown key is queried.
		/// </summary>
		public TValue this[TKey key] {
			get {
				// Stored values take precedence. Without WithDefault an unknown key throws; with
				// it, a default of null is still returned.
				return this.values.ContainsKey(key) ? this.values[key] : this.hasDefault ? this.defaultValue : throw new KeyNotFoundException(string.Format("Unknown key ({0}).", key));
			}
		}
	}
}
