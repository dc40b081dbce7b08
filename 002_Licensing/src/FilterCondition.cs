using System;
using System.Linq;
using System.Collections.Generic;

namespace Licensing
{
	/// <summary>
	/// A class to represent a criterium used to filter sound sources
	/// </summary>
	class FilterCondition
	{
		readonly bool m_IsSpl;
		readonly string m_ChannelName;
		readonly string m_TextValue;
		readonly Slot m_Criterium;
		readonly string m_Label;
		readonly double m_Value;

		/// <summary>
		/// Initializes a new instance of the class
		/// </summary>
		/// <param name="criterium">the criterium</param>
		/// <param name="unitName">the unit name</param>
		/// <param name="value">the criterium value</param>
		/// <param name="name">the name of the criterium, if custom</param>
		public FilterCondition(Slot criterium, string unitName, double value, string name)
		{
			// This constructor makes an SPL condition. The other constructor overrides m_IsSpl and
			// m_TextValue after chaining here, which is allowed because readonly fields may be
			// assigned in any constructor.
			m_IsSpl = true;
			m_Criterium = criterium;
			m_ChannelName = unitName;
			m_TextValue = "";
			m_Value = value;
			m_Label = name;
		}

		/// <summary>
		/// Gets a SPL criterium
		/// </summary>
		/// <param name="criterium">the criterium</param>
		/// <param name="unitName">the unit name</param>
		/// <param name="customCriteriaName">the name of the custom criteria</param>
		/// <param name="value">the value</param>
		public FilterCondition(Slot criterium, string unitName, string customCriteriaName, double value) : this(criterium, unitName, value, "") { m_IsSpl = false; m_TextValue = customCriteriaName; }

		/// <summary>
		/// Gets whether this represents a SPL criterium (or a custom criterium)
		/// </summary>
		public bool IsSpl { get { return m_IsSpl; } }

		/// <summary>
		/// Gets the unit name
		/// </summary>
		public string ChannelName { get { return m_ChannelName; } }

		/// <summary>
		/// Gets the custom criterium of this criterium
		/// </summary>
		public string TextValue { get { return m_TextValue; } }

		/// <summary>
		/// Gets the name if this is a custom criterium
		/// </summary>
		public string Label { get { return m_Label; } }

		/// <summary>
		/// Gets the criterium type
		/// </summary>
		public Slot Criterium { get { return m_Criterium; } }

		/// <summary>
		/// Gets the criterium value
		/// </summary>
		public double Value
		{
			get
			{
				return m_Value;
			}
		}

		/// <summary>
		/// Get the criterium value as an integer
		/// </summary>
		public int IntValue
		{
			get { return (int)Math.Round(m_Value); }
		}

		// Compares two lists for equality where an element is the same if it has the same values
		public static bool ListsEqual(IEnumerable<FilterCondition> first, IEnumerable<FilterCondition> second)
		{
            // First check should be trivial
            if (first == null && second == null)
				return true;


			// Check null list (not the same, as we just checked)
			if (first == null || second == null)
				return false;

            // Materialized once so that lazy sequences are not enumerated repeatedly and both can
            // be indexed.
            FilterCondition[] firstItems = first.ToArray();
            FilterCondition[] secondItems = second.ToArray();

		    // Sizes differ then it's unequal as well
			if (firstItems.Count() != secondItems.Count())
				return false;

		    // Check the elements themselves
			return !firstItems.Where((item, index) => !item.EqualsCondition(secondItems[index])).Any();
		}

		public bool Matches(IEditableSoundSource source)
		{
			bool result = false;
			// An empty channel name applies the condition to every channel.
			if (m_ChannelName == "" || m_ChannelName == source.Track.Current.Name)
			{
				// Comparisons are strict, so a value exactly at the threshold never matches. Slots
				// not listed here never match.
				switch (m_Criterium)
				{
				case Slot.MaxTiltAngle:
					result = source.Track.GetLength() > Value;
					break;
				case Slot.MinTiltAngle:
					result = source.Track.GetLength() < Value;
					break;
				case Slot.MaxBoxCountByType:
					result = source.Track.GetChannel(m_TextValue) > Value;
					break;
				case Slot.MaxWeight:
					result = source.Track.Duration > Value;
					break;
				case Slot.AboveUpperLimit:
					result = source.End.Z > Value;
					break;
				case Slot.BelowLowerLimit:
					result = source.End.Z < Value;
					break;
				}
			}
			return result;
		}

		private bool EqualsCondition(FilterCondition other)
		{
			return TextAndChannelEqual(other) && ValueEqual(other) && LabelAndCriteriumEqual(other);
		}

		private bool LabelAndCriteriumEqual(FilterCondition other)
		{
			return other.m_Label == m_Label && other.m_Criterium == m_Criterium;
		}

		private bool ValueEqual(FilterCondition other)
		{
			return Math.Abs(other.m_Value - m_Value) < double.Epsilon && other.m_Value == m_Value;
		}

		private bool TextAndChannelEqual(FilterCondition other)
		{
			return other.m_TextValue == m_TextValue && other.m_ChannelName == m_ChannelName;
		}
    }
}
