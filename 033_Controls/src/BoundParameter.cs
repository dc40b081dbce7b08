using System;


namespace S4.GUI.WinForms.ExtendedControls
{
	/// <summary>
	/// Interface to display and edit a double value
	/// </summary>
	public class BoundParameter : IDisposable
	{
		private readonly Measurement.IUnitManager m_units;
		private string m_editUnit;
		private string m_displayUnit = string.Empty;
		private double m_editValue;
		private double m_displayValue;

		//m_displayValue may be given for example in Imperial and m_editValue in metric so need a small amount of tolerance
		//as m_displayValue*x!=n*m_editValue
		//e.g 1 m = 3.28 ft
		//1 m /3.28 = 1 ft
		//1 ft * 3.28 != m_editValue
		private const double TOLERANCE = 0.000000000000001;

		/// <summary>
		/// Internal constructor
		/// </summary>
		/// <param name="units"></param>
		/// <param name="editUnit"></param>
		/// <param name="defaultValue"></param>
		internal BoundParameter(Measurement.IUnitManager units, string editUnit, double defaultValue = 0.0)
		{
			m_units = units;
			m_editUnit = editUnit;
			m_editValue = defaultValue;

			// Computes the display value and unit text before subscribing, so the object is
			// complete when the first update arrives.
			Update();
			m_units.Changed += Update;
		}

		/// <summary>
		/// Value in the edit unit
		/// </summary>
		public double Value
		{
			get
			{
				return m_editValue;
			}
			set
			{
				CheckValue(value);
				// Ignores changes within TOLERANCE so the edit and display setters, which call
				// each other, stop instead of recursing forever.
				if (IsEqual(m_editValue, value))
					return;//No change

				m_editValue = value;
				// Writes DisplayValue through its setter, which converts back and raises
				// OutputChanged.
				SetDisplayValue(m_editValue);
			}
		}

		/// <summary>
		/// Value in the display unit.
		/// </summary>
		public double DisplayValue
		{
			get
			{
				return m_displayValue;
			}
			set
			{
				CheckValue(value);
				if (IsEqual(m_displayValue, value))
					return;//No change

				m_displayValue = value;
				SetEditValue(m_displayValue);
				// Raised only after the edit value was updated, so handlers see both values
				// consistent.
				s4co.EventRaiser.Raise<double>(OutputChanged, m_displayValue);//Display unit value changed
			}
		}

		/// <summary>
		/// Text of the display unit.
		/// </summary>
		public string Symbol
		{
			get
			{
				return m_displayUnit;
			}
		}

		/// <summary>
		/// Unit in which the value is edited.
		/// </summary>
		public string UnitName
		{
			get
			{
				return m_editUnit;
			}
			set
			{
				// Changing the edit unit converts the stored edit value again but does not refresh
				// Symbol.
				m_editUnit = value;
				SetDisplayValue(m_editValue);
			}
		}

		public void Dispose()
		{
			// Unsubscribes so the data source stops holding this object and calling Update after
			// disposal.
			m_units.Changed -= Update;
		}

		#region INPUT VALIDATION
		private static void CheckValue(double val)
		{
			if (double.IsInfinity(val) || double.IsNaN(val))
			{
				throw new System.ArgumentException("value");
			}
		}

		//Check if two doubles are effectively equal (given float math rounding)
		private bool IsEqual(double val, double newVal)
		{
			return Math.Abs(val - newVal) <= TOLERANCE;
		}
		#endregion

		/// <summary>
		/// Event that fires when the value in the display unit has changed. Use this in the User Interface.
		/// </summary>
		public event Action<double> OutputChanged;

		/// <summary>
		/// Event that fires when the text of the display unit has changed.
		/// </summary>
		public event Action<string> LabelChanged;

		/// <summary>
		/// Called when the Application unit system has changed and we need to update the Display Unit Value
		/// </summary>
		private void Update()
		{
			SetDisplayValue(m_editValue);
			SetDisplayUnitText();
		}

		private void SetDisplayUnitText()
		{
			try
			{
				m_displayUnit = m_units.GetSymbol(m_editUnit);
			}
			catch (Exception)
			{
				// An unknown unit shows no label instead of failing.
				m_displayUnit = string.Empty;
			}

			s4co.EventRaiser.Raise<string>(LabelChanged, m_displayUnit);
		}

		private void SetDisplayValue(double value)
		{
			double val;
			try
			{
				//From editing unit to display system update display unit
				val = m_units.FromSi(m_editUnit, value);
			}
			catch (Exception)
			{
				// A failed conversion gives NaN, which CheckValue in the setter rejects with an
				// ArgumentException.
				val = double.NaN;
			}

			DisplayValue = val;
		}

		private void SetEditValue(double value)
		{
			double val;
			try
			{
				//From display system back to editing unit
				val = m_units.ToSiPrefixed(m_editUnit, value);
			}
			catch (Exception)
			{
				val = double.NaN;
			}

			Value = val;
		}
	}
}
