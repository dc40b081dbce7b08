using System.Collections.Generic;
using System.Linq;

namespace Measurement {
    /// <summary>
    /// Unit composed of several units.
    /// </summary>
    public abstract class CompoundUnit : Unit
    {
        Unit[] componentUnits;
        string compositeSymbol;

        protected Unit[] ComponentUnits
        {
            get => componentUnits;
            set => componentUnits = value;
        }

        protected string CompositeSymbol
        {
            get => compositeSymbol;
            set => compositeSymbol = value;
        }
        /// <summary>
        /// The factor is the product of the component factors.
        /// </summary>
        protected override double ToSiFactor => ToSi(1d);

        public override double ToSi(double value)
        {
            double factor = 1;
            // For example, a cubic foot is 0.3048³ ≈ 0.0283168 cubic metres.
            foreach (Unit unit in ComponentUnits)
                factor *= unit.ToSi(1d);
            return value * factor;
        }

        public override double FromSi(double value)
        {
            double factor = 1;
            // This divides by the same product, so FromSi(ToSi(x)) returns x up to rounding.
            foreach (Unit unit in ComponentUnits)
                factor *= unit.ToSi(1d);
            return value / factor;
        }

        /// <summary>
        /// Converts this unit to other unit.
        /// </summary>
        /// <typeparam name="TUnit">
        /// Class of the unit.
        /// </typeparam>
        /// <param name="value">
        /// The specified value in this unit.
        /// </param>
        public double ConvertTo<TUnit>(double value) where TUnit : CompoundUnit, new()
        {
            CompoundUnit otherUnit = new TUnit();
            // The conversion goes through SI. For example, 1 ft² converted to m² gives 0.0929.
            return otherUnit.FromSi(ToSi(value));
        }


        /// <summary>
        /// Создает строковую запись единицы измерения из символов составляющих, соединённых "*".
        /// Повторяющиеся составляющие возводятся в степень, например m*m записывается как m².
        /// </summary>
        protected string BuildSymbol()
        {
            string symbol = "";

            Dictionary<string, int> counts = new Dictionary<string, int>();

            // Components with the same symbol are merged, whatever their unit type.
            foreach (var key in ComponentUnits.Select(unit => unit.Symbol))
            {
                if (counts.ContainsKey(key))
                    counts[key] += 1;
                else
                    counts[key] = 1;
            }

            foreach (var pair in counts)
            {
                switch (pair.Value)
                {
                    case 1:
                        symbol += pair.Key + "*";
                        break;
                    case 2:
                        symbol += pair.Key + "²*";
                        break;
                    case 3:
                        symbol += pair.Key + "³*";
                        break;
                    default:
                        // For 4 or more, n + 1 empty strings joined by "key*" repeat the symbol n
                        // times, e.g. "m*m*m*m*".
                        symbol += string.Join(pair.Key + "*", new string[pair.Value + 1]);
                        break;
                }
            }

            // Removes the trailing "*" left after the last part.
            return symbol.TrimEnd('*');
        }
    }
}
