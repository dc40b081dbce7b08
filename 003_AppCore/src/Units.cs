using System;

namespace Persistence2
{
	public class Units
	{
		public const float FeetPerMeter = 3.28084f;

		public const float PoundsPerKilogram = 2.2046225f;

		private static BoolCallback mSwitchUnit;

		static bool _swichValue = true;

		public static event BoolCallback UnitSystemChanged
		{
			add
			{
				BoolCallback flightHandler;
				BoolCallback v;
				do
				{
					flightHandler = mSwitchUnit;
					v = (BoolCallback)(Delegate.Combine(flightHandler, value));
				}
				while (flightHandler != System.Threading.Interlocked.CompareExchange(ref mSwitchUnit, v, flightHandler));
			}
			remove
			{
				BoolCallback flightHandler;
				BoolCallback v;
				do
				{
					flightHandler = mSwitchUnit;
					v = (BoolCallback)Delegate.Remove(flightHandler, value);
				}
				while (flightHandler != System.Threading.Interlocked.CompareExchange(ref mSwitchUnit, v, flightHandler));
			}
		}

		public static bool IsMeterSystem
		{
			get => _swichValue;
			set
			{
				if (_swichValue == value)
				{
					return;
				}

				_swichValue = value;

				mSwitchUnit?.Invoke(_swichValue);
			}
		}

		public static string LengthSuffix => IsMeterSystem ? "m" : "ft";

		public static string TemperatureUnit => IsMeterSystem ? "°C" : "°F";

		public static string WeightUnit => IsMeterSystem ? "kg" : "lbs";

		public static double ToImperialWeight(double value)
		{
			return  IsMeterSystem ? value : value * PoundsPerKilogram;
		}

		public static float ToMetricLength(float value)
		{
			return IsMeterSystem ? value : value / FeetPerMeter;
		}

		public static double ToMetricLength(double value)
		{
			return IsMeterSystem ? value : value / FeetPerMeter;
		}

		public static float ToImperialLength(float value)
		{
			return IsMeterSystem ? value : value * FeetPerMeter;
		}

		public static double ToImperialLength(double value)
		{
			return IsMeterSystem ? value : value * FeetPerMeter;
		}

		public static double ToFahrenheit(double cel)
		{
			return IsMeterSystem ? cel : (9.0 / 5.0) * cel + 32.0;
		}

		public static double ToCelsius(double fahr)
		{
			return IsMeterSystem ? fahr : (fahr - 32.0) * 5 / 9;
		}
	}
}
