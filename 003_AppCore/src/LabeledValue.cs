/*
 * Pairs a double with a label, orders items by that double, and finds the index whose double lies
 * nearest a target.
 */
using System;
using System.Linq;

namespace Persistence2
{
	public class LabeledValue : IComparable
	{
		public LabeledValue(double value, string label)
		{
			Value = value;
			Label = label;
		}

		public string Label { get; private set; }

		public double Value { get; private set; }

		/// <summary>
		/// Compares an object with this one.
		/// </summary>
		public int CompareTo(object obj)
		{
			var other = obj as LabeledValue;

			// A null or non-LabeledValue argument sorts below this item.
			return other == null || other.Value < Value
				? 1
				: other.Value == Value
				? 0
				: -1;
		}

		/// <summary>
		/// Returns the label.
		/// </summary>
		public override string ToString() => Label;

		/// <summary>
		/// Returns -1 when items is empty.
		/// </summary>
		public static int FindNearestIndex(double target, LabeledValue[] items) => items.Select(item => item.Value).ToArray().FindClosestIndex(target);
	}
}
