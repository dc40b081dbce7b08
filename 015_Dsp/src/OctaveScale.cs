/*
 * Maps between frequencies in hertz, octaves measured from 1000 Hz, and fractional band positions
 * on a log scale set by a base frequency and a bands-per-octave count. Band n is centred at
 * baseFrequency·2^(n/bandsPerOctave), and a position is the real-valued form of that index.
 * Nominal frequencies come from an 80-step-per-decade table, counted from the band nearest 1000
 * Hz, which is kept as referenceBand. baseOctave and referenceBand are derived from the two stored
 * settings, so the constructor and Read both recompute them.
 */
using System;
namespace s3
{
public class OctaveScale : IReadable, IWritable
{
    private double baseFrequency;
    private double baseOctave;
    private int bandsPerOctave;
    private int referenceBand;
    private OctaveScale() {}
    public static double HzToOctave(double frequency)
    {
        // Octave 0 is 1000 Hz: 2000 Hz gives 1, and 500 Hz gives -1.
        return System.Math.Log(0.001 * frequency, 2);
    }
    public static double OctaveToHz(double octave)
    {
        return 1000.0 * System.Math.Pow(2, octave);
    }
    public static double BandToNominalFrequency(int band, int referenceBand, int bandsPerOctave)
    {
        // For 1, 3, 6, 12 or 24 bands per octave, each band step moves 24/bandsPerOctave entries
        // through nominalFactors, and every 80 entries add one power of ten. With 3 bands per
        // octave, an offset of -1 gives tmp -8; the double modulo turns that into index 72, and
        // floor(-0.1) gives 10^-1, so the result is 8.00·100 = 800 Hz.
        switch (bandsPerOctave)
        {
            case 1: case 3: case 6: case 12: case 24:
                {
                    int tmp = (band - referenceBand) * (24 / bandsPerOctave);
                    int index = (tmp % 80 + 80) % 80;
                    return nominalFactors[index] * 1000.0 *
                        System.Math.Pow(10, System.Math.Floor(tmp / 80.0));
                }
            default:
                // Any other band count falls back to the exact 1000·2^(offset/bandsPerOctave),
                // rounded to 0.1 Hz.
                return System.Math.Round(1000
                            * System.Math.Pow(2,
                            (1.0 * (band - referenceBand) / bandsPerOctave)), 1);
        }
    }
    public static double SnapToNominalFrequency(double frequency, int bandsPerOctave)
    {
        // Rounds to the nearest band of a scale whose band 0 is 1000 Hz, then takes that band's
        // nominal value.
        return BandToNominalFrequency((int)System.Math.Round(
                    bandsPerOctave * System.Math.Log(frequency / 1000.0, 2)),
                    0, bandsPerOctave);
    }
    private static readonly double[] nominalFactors =
    {
        1.0, 1.03, 1.06, 1.09, 1.12,
        1.15, 1.18, 1.22, 1.25, 1.28,
        1.32, 1.36, 1.40, 1.45, 1.50,
        1.55, 1.60, 1.65, 1.70, 1.75,
        1.80, 1.85, 1.90, 1.95, 2.00,
        2.06, 2.12, 2.18, 2.24, 2.30,
        2.36, 2.40, 2.50, 2.58, 2.65,
        2.72, 2.80, 2.90, 3.00, 3.07,
        3.15, 3.25, 3.35, 3.45, 3.55,
        3.65, 3.75, 3.87, 4.00, 4.12,
        4.25, 4.37, 4.50, 4.62, 4.75,
        4.87, 5.00, 5.15, 5.30, 5.45,
        5.60, 5.80, 6.00, 6.15, 6.30,
        6.50, 6.70, 6.90, 7.10, 7.30,
        7.50, 7.75, 8.00, 8.25, 8.50,
        8.75, 9.00, 9.25, 9.50, 9.75,
    };
    public OctaveScale(double baseFrequency, int bandsPerOctave)
    {
        this.baseFrequency = baseFrequency;
        this.baseOctave = HzToOctave(this.baseFrequency);
        this.bandsPerOctave = bandsPerOctave;
        // referenceBand is the band nearest 1000 Hz on this scale. For example, base 125 Hz with 3
        // bands per octave gives 3·log2(8) = 9.
        this.referenceBand = BandOfFrequency(1000.0);
    }
    public void CopyTo(OctaveScale target)
    {
        target.baseFrequency = this.baseFrequency;
        target.baseOctave = this.baseOctave;
        target.bandsPerOctave = this.bandsPerOctave;
        target.referenceBand = this.referenceBand;
    }
    public OctaveScale Clone()
    {
        // Goes through the constructor, so the derived fields are recomputed rather than copied as
        // in CopyTo.
        return new OctaveScale(this.baseFrequency, this.bandsPerOctave);
    }
    public bool IsSameAs(OctaveScale other)
    {
        // Base frequencies within 1e-6 Hz count as equal. The derived fields are not compared
        // because they follow from these two.
        if (System.Math.Abs(this.baseFrequency - other.BaseFrequency) > 0.000001 ||
            this.bandsPerOctave != other.BandsPerOctave)
        {
            return false;
        }
        return true;
    }
    public double FrequencyOfBand(int band)
    {
        return FrequencyOfPosition(band);
    }
    public double FrequencyOfPosition(double position)
    {
        return this.baseFrequency * System.Math.Pow(2, position / this.bandsPerOctave);
    }
    public double LowerEdgeFrequency(int band)
    {
        // The edges sit half a band either side of the centre, so the upper edge of band n equals
        // the lower edge of band n+1.
        return this.baseFrequency * System.Math.Pow(2, (band - 0.5) / this.bandsPerOctave);
    }
    public double UpperEdgeFrequency(int band)
    {
        return this.baseFrequency * System.Math.Pow(2, (band + 0.5) / this.bandsPerOctave);
    }
    public int BandOfFrequency(double frequency)
    {
        return (int)System.Math.Round(PositionOfFrequency(frequency));
    }
    public int NearestBand(double value)
    {
        return (int)System.Math.Round(PositionOfOctave(value));
    }
    public double PositionOfFrequency(double frequency)
    {
        return this.bandsPerOctave * System.Math.Log(frequency / this.baseFrequency, 2);
    }
    public double PositionOfOctave(double octave)
    {
        return this.bandsPerOctave * (octave - baseOctave);
    }
    public double OctaveOfPosition(double position)
    {
        return position / this.bandsPerOctave + this.baseOctave;
    }
    public double ConvertTo(double position, OctaveScale target)
    {
        // Goes through the absolute octave, so positions line up across scales with different
        // bases or band counts.
        return target.PositionOfOctave(this.OctaveOfPosition(position));
    }
    public double NominalFrequencyOfBand(int band)
    {
        return BandToNominalFrequency(band, referenceBand, bandsPerOctave);
    }
    public double NominalFrequencyAt(double frequency)
    {
        return this.NominalFrequencyOfBand(this.BandOfFrequency(frequency));
    }
    public string FormatFrequency(int band, bool withUnit)
    {
        string text = this.NominalFrequencyOfBand(band).ToString();
        if (withUnit)
        {
            return text + " Hz";
        }
        return text;
    }
    public string FormatFrequencyShort(int band, bool withUnit, bool abbreviate)
    {
        double frequency = this.NominalFrequencyOfBand(band);
        if (frequency < 1000 || !abbreviate)
        {
            if (withUnit)
            {
                return frequency.ToString() + " Hz";
            }
            return frequency.ToString();
        }
        // At 1000 Hz and above, an abbreviated value is shown in kHz to three decimals: 1250
        // becomes 1.25 kHz, or 1.25k without the unit.
        frequency = System.Math.Round(0.001 * frequency, 3);
        if (withUnit)
        {
            return frequency.ToString() + " kHz";
        }
        return frequency.ToString() + "k";
    }
    public double BaseFrequency { get { return baseFrequency; } }
    public int BandsPerOctave { get { return bandsPerOctave; } }
    public int Read(IBinaryReader reader)
    {
        // The field order must match Write: band count first, then base frequency. The derived
        // fields are recomputed afterwards, and the method always returns 0.
        this.bandsPerOctave = reader.ReadInt32();
        this.baseFrequency = reader.ReadDouble();
        this.baseOctave = HzToOctave(baseFrequency);
        this.referenceBand = BandOfFrequency(1000.0);
        return 0;
    }
    public void Write(IBinaryWriter writer)
    {
        writer.WriteInt32(this.bandsPerOctave);
        writer.WriteDouble(this.baseFrequency);
    }
}
}
