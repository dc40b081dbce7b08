using Measurement;
using Xunit;

namespace Tests
{
    public class MeasurementTests
    {
        [Fact]
        public void UnitSystemsConvertAndFormatTheirMeasures()
        {
            var factory = new UnitSystemFactory();
            var europe = factory.CreateEurope();
            var us = factory.CreateUs();

            Assert.Equal(273.15, us.ToSi(UnitSystemFactory.TemperatureMeasure, 32), 9);
            Assert.Equal(273.15, europe.ToSi(UnitSystemFactory.TemperatureMeasure, 0), 9);
            Assert.Equal(0.3048 * 10, us.ToSi(UnitSystemFactory.LengthMeasure, 10), 12);
            Assert.Equal("3.14", europe.GetUnit(UnitSystemFactory.LengthMeasure).Format(3.14159));
            Assert.False(factory.CreateEuropeSmall().Contains(UnitSystemFactory.SpeedMeasure));
        }

        [Fact]
        public void UnitManagerRefusesASystemLackingACurrentMeasure()
        {
            var factory = new UnitSystemFactory();
            var units = new UnitManager();
            units.SetUnitSystem(factory.CreateEurope());
            var error = Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => units.SetUnitSystem(factory.CreateEuropeSmall()));
            Assert.Equal(UnitManager.IncompatibleUnitSystemMessage, error.Message);
            Assert.Equal(UnitSystemFactory.EuropeSystem, units.Name);
        }

        [Fact]
        public void TemperatureGradientUnitsUseTheDegreeSizeWithoutTheScaleOffset()
        {
            Assert.Equal(2, new CelsiusSecondPerMetre().ToSi(2), 12);
            Assert.Equal(1 / 1.8 / 0.3048, new FahrenheitPerFoot().ToSi(1), 12);
            Assert.Equal(1 / 1.8 / 0.3048, new FahrenheitSecondPerFoot().ToSi(1), 12);
        }

        [Fact]
        public void FeetAndInchesFormatsAndParsesBack()
        {
            var unit = new FeetAndInches();
            // 0.4 m = 1 ft 3.748 in, shown to the sixteenth of an inch.
            var text = unit.Format(0.4, 16, 16);
            Assert.Equal("1'-3 3/4\"", text);
            Assert.Equal(0.3048 + 3.75 * 0.0254, unit.ParseToSi(text), 9);
            Assert.Equal(-(0.3048 + 3.75 * 0.0254), unit.ParseToSi("-" + text), 9);
        }

        [Fact]
        public void TemperatureStepsFollowTheModeAndPower()
        {
            var fahrenheit = new Fahrenheit { Power = 9 };
            // A fixed step of 9 °F is 5 K.
            Assert.Equal(5, fahrenheit.ToSiPrefixed(300), 12);
            // In precision mode the step is the formatter's step in degrees, without the scale's offset.
            var celsius = new Celsius { Mode = PrefixMode.Precision, Digits = 3, Decimals = 1 };
            var step = new PrecisionFormatter { SignificantDigits = 3, DecimalPlaces = 1 }.CeilToPrecision(celsius.FromSi(300.123));
            Assert.Equal(step, celsius.ToSiPrefixed(300.123), 9);
        }
    }
}
