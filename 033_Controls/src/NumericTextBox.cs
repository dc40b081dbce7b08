using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace S4.GUI.WinForms.ExtendedControls
{
	/// <summary>
	/// Textbox that displays a double
	/// </summary>
	[ToolboxItem(true)]
	public class NumericTextBox : TextBox
	{
		private double m_value = 0;
		private int m_prec = 2;
		private double m_upperLimit;
		private double m_lowerLimit;
		private bool m_limitValue = false;
		/// <summary>
		/// True means text is shown; Enabled = false clears it and blanks the box.
		/// </summary>
		private bool s_cellBeingEdited = true;
		private string m_textInTb = "";

		public NumericTextBox()
		{ }

		/// <summary>
		/// Limit the values that can be entered
		/// </summary>
		[Browsable(true)]
		public bool IsLimitValue
		{
			set
			{
				m_limitValue = value;
			}
			get
			{
				return m_limitValue;
			}
		}

		/// <summary>
		/// Maximum value that can be entered if IsLimitValue is true
		/// </summary>
		[Browsable(true)]
		public double UpperLimit
		{
			set
			{
				m_upperLimit = value;
			}
			get { return m_upperLimit; }
		}

		/// <summary>
		/// Minimum value that can be entered if IsLimitValue is true
		/// </summary>
		[Browsable(true)]
		public double LowerLimit
		{
			set
			{
				m_lowerLimit = value;
			}
			get
			{
				return m_lowerLimit;
			}
		}


		/// <summary>
		/// Number of decimals that are displayed for the number
		/// </summary>
		[Browsable(true)]
		public virtual int Precision
		{
			set
			{
				m_prec = value;
			}
			get
			{
				return m_prec;
			}
		}

		/// <summary>
		/// Text displayed in the textbox
		/// </summary>
		[Browsable(false)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
		}

		/// <summary>
		/// Direct access to the value displayed not using text but double
		/// </summary>
		[Browsable(true)]
		public virtual double Value
		{
			get
			{
				return m_value;
			}
			set
			{
				SetValue(value);
			}
		}

		/// <summary>
		/// Set to False to show no text in the textbox
		/// </summary>
		[Browsable(false)]
		public new bool Enabled
		{
			set
			{
				// The flag is set before the text is redrawn so SetText sees the new state.
				s_cellBeingEdited = value;
				base.Enabled = value;
				if (value)
					SetText(m_value);
				else
					base.Text = "";
			}
			get
			{
				return base.Enabled;
			}
		}

		/// <summary>
		/// Event handler that fires when the value is changed
		/// </summary>
		[Browsable(true)]
		public event EventHandler ValueChanged;

		/// <summary>
		/// Event handler that fires when the user has committed a valid value in the text box
		/// </summary>
		[Browsable(true)]
		public event EventHandler ValueCommitted;

		/// <summary>
		/// Commits the entered text when the textbox is left
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLeave(EventArgs e)
		{
			// Only reads when the text changed since the last read, so tabbing through does not
			// raise ValueCommitted.
			if (m_textInTb != Text)
				TryToRead();
			base.OnLeave(e);
		}

		/// <summary>
		/// Applies value to text when enter is typed
		/// </summary>
		/// <param name="e"></param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode.Equals(Keys.Enter) || e.KeyCode.Equals(Keys.Return))
				TryToRead();
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Clamps to the limits only when IsLimitValue is set; the lower limit is checked last, so
		/// if LowerLimit exceeds UpperLimit the result is LowerLimit.
		/// </summary>
		private void SetValue(double val)
		{
			if (m_limitValue)
			{
				if (val > m_upperLimit)
					val = m_upperLimit;
				if (val < m_lowerLimit)
					val = m_lowerLimit;
			}
			//Only raise the event if the value has actually changed
			bool fire_event = Math.Abs(m_value - val) > double.Epsilon;
			m_value = val;
			SetText(m_value);
			EventHandler del = ValueChanged;

			if (fire_event && del != null)
				del(this, new EventArgs());//Just pass a plain system.EventArgs, don't want to pass things like current Value as the may be wrong
		}

		private void SetText(double val)
		{
			// While disabled through Enabled the box stays blank even when Value is set.
			if (!s_cellBeingEdited)
			{
				base.Text = "";
			}
			else
			{
				// Builds a format such as "{0:F2}" from Precision; 3.14159 with precision 2 shows
				// "3.14", using the current culture.
				base.Text = String.Format("{0:F" + m_prec + "}", val);
			}
			m_textInTb = base.Text;
		}

		private void TryToRead()
		{
			double val = 0;
			bool is_fail = false;
			try
			{
				val = Convert.ToDouble(Text);
			}
			catch
			{
				is_fail = true;
			}

			if (is_fail)
			{
				// On a parse failure the last good value is redrawn and no event fires.
				SetText(m_value);
			}
			else
			{
				SetValue(val);
				EventHandler del = ValueCommitted;
				if (del != null)//Just pass a plain System.EventArgs, don't want to pass things like current Value as the may be wrong
				{
					del(this, new EventArgs());
				}
			}
			// Remembers the text after it was reformatted, so leaving the box without further
			// typing does not read and commit it again.
			m_textInTb = Text;
		}
	}
}
